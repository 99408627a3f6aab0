/*
 * Slot with an equip button, which works only for owned, unequipped items. OnEquip puts the item
 * in the first free hero slot, or else the first listed one, then announces an inventory update
 * and saves the profile.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipableItemSlot : ItemSlot {
    [SerializeField]
    private List<HeroSlot> PossibleSlots;
    [SerializeField]
    private Button Button;
    [SerializeField]
    private bool InactiveWhenEquipped;

    protected override void UpdateSlot() {
        base.UpdateSlot();
        Button.interactable = ItemCount>0 ? !ProfileManager.GetCurrentProfile().IsItemEquipped(Item.GetItemType()) : false;
        if (ItemCount > 0) {
            // Equipped items show the inactive sprite only when InactiveWhenEquipped is set;
            // otherwise the active sprite is used.
            Icon.sprite = ProfileManager.GetCurrentProfile().IsItemEquipped(Item.GetItemType()) ?
                InactiveWhenEquipped? Item.GetInActiveSprite() : Item.GetActiveSprite()  :
                Item.GetActiveSprite();
        }
    }

    public void OnEquip() {
        if (!Item.IsConsumable()) {
            bool found = false;
            foreach (HeroSlot heroSlot in PossibleSlots) {
                if (heroSlot.IsFree()) {
                    ProfileManager.GetCurrentProfile().EquipItem(Item.GetItemType(), heroSlot.GetFullId());
                    SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.InventoryItemUpdate, Item.GetItemType()));
                    found = true;
                    break;
                }
            }
            // With no free slot, the first PossibleSlots entry is clicked and then reused, so the
            // list must not be empty.
            if (!found) {
                PossibleSlots[0].OnClick();
                ProfileManager.GetCurrentProfile().EquipItem(Item.GetItemType(), PossibleSlots[0].GetFullId());
                SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.InventoryItemUpdate, Item.GetItemType()));
            }
        }
        else {
            // Consumables are equipped with an empty slot id rather than a hero slot.
            ProfileManager.GetCurrentProfile().EquipItem(Item.GetItemType(), string.Empty);
            SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.InventoryItemUpdate, Item.GetItemType()));
        }
        SceneSingleton<ProfileManager>.Instance.Save();
    }
}
