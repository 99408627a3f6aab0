/*
 * Each Set method first returns the icons from the last call to the prefab cache, then builds new
 * ones from a single pooled prefab inside the container. AddedObjects tracks exactly the icons on
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;

// A level object's tooltip: its header, then one icon a cost (red when short) and one a produced resource
// (a drop that is no resource, such as a found item, is left out).
public class TooltipLevelObject : BaseTooltip
{
    [SerializeField] private LocalizedText Header;
    [SerializeField] private GameObject ResourceCostPrefab;
    [SerializeField] private RectTransform CostContainer;

    private readonly List<GameObject> AddedObjects = new List<GameObject>();

    public void SetHeader(string header)
    {
        Header.SetKey(header);
    }

    public void SetCosts(List<TaskCost> costs)
    {
        Clear();
        AddCosts(costs);
    }

    /// <summary>
    /// Resources and counts are paired by index, so counts needs at least as many entries as
    /// resources.
    /// </summary>
    public void SetProduce(List<IResource> resources, List<int> counts)
    {
        Clear();
        for (int i = 0; i < resources.Count; i++)
        {
            AddProduce(resources[i], counts[i]);
        }
    }

    public void SetCostsAndProduce(List<TaskCost> costs, List<DropToProduce> drops)
    {
        Clear();
        AddCosts(costs);
        foreach (DropToProduce drop in drops)
        {
            // A drop prefab without an IResource component gives null, which AddProduce skips.
            AddProduce(drop.DropPrefab.GetComponent<IResource>(), drop.GetDropCount());
        }
    }

    private void AddCosts(List<TaskCost> costs)
    {
        foreach (TaskCost cost in costs)
        {
            // A cost below its own minimum gets no icon: with a minimum of 2, a count of 1 is
            // hidden.
            if (cost.GetCount() < cost.GetMinimalCountToShowInTooltip())
            {
                continue;
            }
            // A level goal cost shows only its count, with no sprite.
            Sprite icon = cost.GetCostType() == TaskCostType.LevelGoalCost ? null : cost.GetIcon();
            AddIcon(icon, cost.GetCount().ToString(), cost.IsAvailable() ? TooltipResourceTextColor.EnoughColor : TooltipResourceTextColor.NotEnoughColor);
        }
    }

    private void AddProduce(IResource resource, int count)
    {
        if (resource != null)
        {
            // A produced count of 3 reads "+3" in the neutral colour.
            AddIcon(resource.ResourceIcon, "+" + count, TooltipResourceTextColor.NeutralColor);
        }
    }

    private void AddIcon(Sprite sprite, string text, TooltipResourceTextColor color)
    {
        // The icon is taken with no parent, then placed under the container with
        // worldPositionStays false, so it uses the container's layout instead of keeping its world
        // position.
        GameObject instance = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(ResourceCostPrefab, null);
        instance.transform.SetParent(CostContainer, false);
        AddedObjects.Add(instance);
        // The icon component may sit on the prefab's root or on any child.
        TooltipResourceIcon resourceIcon = instance.GetComponentInChildren<TooltipResourceIcon>();
        resourceIcon.SetSprite(sprite);
        resourceIcon.SetText(text);
        resourceIcon.SetTextColor(color);
    }

    private void Clear()
    {
        // Each freed icon is deactivated and put back on the cache's free list. The list is then
        // emptied so the next build starts from nothing.
        foreach (GameObject instance in AddedObjects)
        {
            SceneSingleton<PrefabsCache>.Instance.FreeCachedInstance(instance);
        }
        AddedObjects.Clear();
    }
}
