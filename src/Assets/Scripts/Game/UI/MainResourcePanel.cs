using System.Collections.Generic;

// The panel of the level's own resources: a gathered drop flies to its indicator and is credited to the level.
public class MainResourcePanel : ResourcePanel
{
    public bool ResourceIsInPanel(string resourceType)
    {
        return AffectedDrops.Contains(resourceType);
    }

    public void ShowIndicators(List<LevelResource> resources)
    {
        foreach (LevelResource resource in resources)
        {
            if (!AffectedDrops.Contains(resource.GetResourceType()))
            {
                AffectedDrops.Add(resource.GetResourceType());
            }
            UpdateCounters(resource);
        }
    }

    public override void AddDrop(Drop drop)
    {
        base.AddDrop(drop);
        IResourceIndicator indicator;
        ResourceIndicators.TryGetValue(drop.ResourceType, out indicator);
        FlyDropTo(drop, indicator != null ? (indicator as UnityEngine.MonoBehaviour).transform.position : transform.position);
    }
}
