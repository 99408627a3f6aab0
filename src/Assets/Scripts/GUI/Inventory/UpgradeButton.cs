/*
 * Fills the shared cost tooltip while the pointer is over a button placed as a child of an item
 * slot. It reads the slot from the parent object, preferring an UpgradableItemSlot that has
 * description entries over a CraftableItemSlot. It lists each craft cost's ingredient sprite, its
 * amount and whether the current profile holds enough. The plain item tooltip is hidden while the
 * cost tooltip is shown.
 */
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class UpgradeButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private string _headerText;

    public void OnPointerEnter(PointerEventData eventData)
    {
        UpgradableItemSlot itemSlot = transform.parent.gameObject.GetComponent<UpgradableItemSlot>();
        CraftableItemSlot craftSlot = transform.parent.gameObject.GetComponent<CraftableItemSlot>();

        List<Sprite> sprites = new List<Sprite>();
        List<bool> canCraft = new List<bool>();
        List<int> count = new List<int>();
        CostTooltip.Instance.SetHeader(_headerText);

        if (itemSlot != null && itemSlot.Item.LocaleInfo != null && itemSlot.Item.LocaleInfo.Count > 0)
        {
            // Unlike the slot tooltips, the grade is used without subtracting 1, so it selects the
            // next grade's entry: grade 1 gives index 1, and grade 4 with three entries clamps to
            // 2.
            int upgradeInfoIndex = ProfileManager.GetCurrentProfile().GetInventoryItemGrade(itemSlot.Item.GetItemType());
            upgradeInfoIndex = Mathf.Clamp(upgradeInfoIndex, 0, itemSlot.Item.LocaleInfo.Count - 1);
            CostTooltip.Instance.Show(itemSlot.Item.LocaleInfo[upgradeInfoIndex]);
            UITooltip.Instance.Hide();

            foreach (var cost in itemSlot.Item.GetCraftCosts())
            {
                sprites.Add(cost.Ingredient.GetActiveSprite());
                canCraft.Add(ProfileManager.GetCurrentProfile().GetInventoryItemCount(cost.Ingredient.GetItemType()) >= cost.Count);
                count.Add(cost.Count);
            }
        }
        else if (craftSlot != null)
        {
            CostTooltip.Instance.Show(craftSlot.Item.LocaleInfo[0]);
            UITooltip.Instance.Hide();

            foreach (var cost in craftSlot.Item.GetCraftCosts())
            {
                sprites.Add(cost.Ingredient.GetActiveSprite());
                canCraft.Add(ProfileManager.GetCurrentProfile().GetInventoryItemCount(cost.Ingredient.GetItemType()) >= cost.Count);
                count.Add(cost.Count);
            }
        }
        // This also runs when neither branch matched, and then passes empty lists.
        CostTooltip.Instance.SetCosts(sprites, count, canCraft);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        CostTooltip.Instance.Hide();
    }
}
