/*
 * Shows an inventory item that is crafted once and then raised in grade: before the item is owned
 * only the craft button shows, and afterwards a grade star and an upgrade button show instead.
 * Both actions check the item's craft costs against the current profile's inventory. OnUpgrade
 * spends those costs, raises the grade, dispatches inventory events and saves the profile.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UpgradableItemSlot : CraftableItemSlot
{
    [SerializeField]
    private Image Star;
    [SerializeField]
    private Button Upgrade;

    [SerializeField]
    private List<Sprite> GradeIcons;

    protected override void UpdateSlot()
    {
        base.UpdateSlot();
    }

    protected override void UpdateCraftButton()
    {
        // A count of zero means the item is not owned yet, so craft shows; any other count swaps
        // in the star and the upgrade button.
        Star.gameObject.SetActive(ItemCount != 0);
        Craft.gameObject.SetActive(ItemCount == 0);
        Upgrade.gameObject.SetActive(ItemCount != 0);
        Craft.interactable = true;
        Upgrade.interactable = true;

        // Craft and upgrade share one cost list, so a single ingredient short of its count
        // disables both buttons.
        foreach (var cost in Item.GetCraftCosts())
        {
            if (ProfileManager.GetCurrentProfile().GetInventoryItemCount(cost.Ingredient.GetItemType()) < cost.Count)
            {
                Craft.interactable = false;
                Upgrade.interactable = false;
                break;
            }
        }
        
        int currGrade = ProfileManager.GetCurrentProfile().GetInventoryItemGrade(Item.GetItemType());
        if (ItemCount > 0)
        {
            // The grade is one-based against the icon list: grade 1 shows the first icon and grade
            // 3 shows the third.
            Star.sprite = GradeIcons[currGrade - 1];
            Star.SetNativeSize();

            // At the top grade, where the grade equals the icon count, the upgrade button hides,
            // and so does the first child named Connector.
            if (currGrade == GradeIcons.Count)
            {
                Upgrade.gameObject.SetActive(false);
                for (int i = 0; i < transform.childCount; i++)
                {
                    var trans = transform.GetChild(i);
                    if (trans.name == "Connector")
                    {
                        trans.gameObject.SetActive(false);
                        break;
                    }
                }
            }
        }
    }

    public void OnUpgrade()
    {
        if (ProfileManager.GetCurrentProfile().GetInventoryItemGrade(Item.GetItemType()) <= GradeIcons.Count)
        {
            foreach (InventoryItemCraftCost cost in Item.GetCraftCosts())
            {
                // Each ingredient is consumed and announced on its own before the item's grade
                // rises, and the profile is saved only after the upgrade.
                ProfileManager.GetCurrentProfile().ConsumeInventoryItem(cost.Ingredient.GetItemType(), cost.Count);
                GameEventDispatcher.Instance.DispatchEvent(new GameEvent(GameEventType.InventoryItemUpdate, cost.Ingredient.GetItemType()));
            }
            ProfileManager.GetCurrentProfile().UpgradeInventoryItem(Item.GetItemType());
            GameEventDispatcher.Instance.DispatchEvent(new GameEvent(GameEventType.InventoryItemUpdate, Item.GetItemType()));
            GameEventDispatcher.Instance.DispatchEvent(new GameEvent(GameEventType.InventoryItemUpgrade, Item.GetItemType()));
			SceneSingleton<ProfileManager>.Instance.Save();
        }
    }
}
