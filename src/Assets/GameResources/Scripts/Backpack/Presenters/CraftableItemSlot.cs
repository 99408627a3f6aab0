/*
 * Adds a craft button to an equipable slot. The button is visible only while the item count is
 * zero and clickable only when the profile holds every ingredient in its required count. OnCraft
 * consumes each ingredient, adds the item and saves. It then dispatches, in order, an update event
 * per ingredient, a craft event and an update for the crafted item.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftableItemSlot : EquipableItemSlot {
    [SerializeField]
    protected Button Craft;

    protected override void UpdateSlot() {
        base.UpdateSlot();
        Craft.gameObject.SetActive(ItemCount == 0);
        UpdateCraftButton();
    }

    protected virtual void UpdateCraftButton() {
        // The button starts enabled, and the first short ingredient disables it. If 3 are needed
        // and 2 are held, it becomes non-interactable. With no costs the button stays enabled.
        Craft.interactable = true;
        foreach (InventoryItemCraftCost cost in Item.GetCraftCosts()) {
            if (ProfileManager.GetCurrentProfile().GetInventoryItemCount(cost.Ingredient.GetItemType()) < cost.Count) {
                Craft.interactable = false;
                break;
            }
        }
    }

    public void OnCraft() {
        // Costs are not rechecked here; the button's interactable state is what limits this to
        // affordable crafts.
        foreach (InventoryItemCraftCost cost in Item.GetCraftCosts()) {
            ProfileManager.GetCurrentProfile().ConsumeInventoryItem(cost.Ingredient.GetItemType(), cost.Count);
            SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.InventoryItemUpdate,cost.Ingredient.GetItemType()));
        }
        ProfileManager.GetCurrentProfile().AddInventoryItem(Item.GetItemType(), Item.IsConsumable());
        SceneSingleton<ProfileManager>.Instance.Save();
        // BackpackAchievements listens for this craft event to advance its craft counters.
        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.InventoryItemCraft, Item.GetItemType()));
        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.InventoryItemUpdate, Item.GetItemType()));
    }
}
