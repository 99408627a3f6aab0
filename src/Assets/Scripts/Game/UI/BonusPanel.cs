using System.Collections.Generic;

// The level's bonus panel: the active bonuses of the player's items (owned, and equipped where the bonus asks for it)
// and the gathered bonus drops, each shown while it runs or while the bonus says it belongs in the panel.
// A bonus drop flies to its indicator and is counted as the main panel's drops are.
public class BonusPanel : MainResourcePanel
{
    private readonly List<BonusIndicator> _InventoryIndicators = new List<BonusIndicator>();

    public void Start()
    {
        AvailableLevelInventoryBonuses bonuses = Level.Instance.GetInventoryBonuses();
        if (bonuses == null)
        {
            return;
        }
        PlayerProfile profile = ProfileManager.GetCurrentProfile();
        foreach (LevelBonus bonus in bonuses.Bonuses)
        {
            string itemType = bonus.GetInventoryItem().GetItemType();
            if (bonus.GetBonusType() == BonusType.ActiveBonus && profile.GetInventoryItemCount(itemType) > 0
                && (!bonus.GetCheckIfInventoryEquipped() || profile.IsItemEquipped(itemType)))
            {
                _InventoryIndicators.Add(CreateIndicator(bonus, null));
            }
        }
    }

    public void Update()
    {
        foreach (BonusIndicator indicator in _InventoryIndicators)
        {
            Show(indicator);
        }
        foreach (IResourceIndicator indicator in ResourceIndicators.Values)
        {
            Show(indicator as BonusIndicator);
        }
    }

    private static void Show(BonusIndicator indicator)
    {
        indicator.gameObject.SetActive(indicator.Bonus.IsActive() || indicator.Bonus.ActiveInPanel());
    }

    protected override void AddIndicator(LevelResource levelResource)
    {
        ResourceIndicators.Add(levelResource.GetResourceType(), CreateIndicator(levelResource.GetBonus(), levelResource.GetResourceType()));
    }

    private BonusIndicator CreateIndicator(LevelBonus bonus, string resourceType)
    {
        var indicator = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(IndicatorPrefab, transform).GetComponent<BonusIndicator>();
        indicator.SetBonus(bonus, resourceType);
        return indicator;
    }
}
