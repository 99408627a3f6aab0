using System.Collections.Generic;

public class MainResourcePanel : ResourcePanel
{
    public bool ResourceIsInPanel(string resourceType)
    {
        return ResourceIndicators.ContainsKey(resourceType);
    }

    public void ShowIndicators(List<LevelResource> resources)
    {
    }
}
