using System.Collections.Generic;
using UnityEngine;

public class TooltipLevelObject : BaseTooltip
{
    [SerializeField] private LocalizedText Header;

    public void SetHeader(string header)
    {
        Header.SetKey(header);
    }

    public void SetCosts(List<TaskCost> costs)
    {
    }

    public void SetProduce(List<IResource> resources, List<int> counts)
    {
    }

    public void SetCostsAndProduce(List<TaskCost> costs, List<DropToProduce> drops)
    {
    }
}
