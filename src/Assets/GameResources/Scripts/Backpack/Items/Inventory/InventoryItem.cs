/*
 * Item definition asset: sprites for owned and unowned states, a consumable flag, craft
 * ingredients and localization fields; the asset name serves as the item type.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/InventoryItem", fileName = "InventoryItem")]
public class InventoryItem : ScriptableObject {
    [SerializeField]
    private bool Consumable;
    [SerializeField]
    private List<InventoryItemCraftCost> CraftCosts;
    [SerializeField]
    private Sprite ActiveSprite;
    [SerializeField]
    private Sprite InActiveSprite;

    public string LocaleName;
    public List<string> LocaleInfo;
    

    public Sprite GetActiveSprite() {
        return ActiveSprite;
    }

    public Sprite GetInActiveSprite() {
        return InActiveSprite;
    }

    public string GetItemType() {
        return name;
    }

    public List<InventoryItemCraftCost> GetCraftCosts() {
        // Returns a copy, so callers can change the list without altering the asset.
        return new List<InventoryItemCraftCost>(CraftCosts);
    }

    public bool IsConsumable() {
        return Consumable;
    }
}
/// <summary>
/// One craft ingredient and the count of it required.
/// </summary>
[System.Serializable]
public class InventoryItemCraftCost {
    public InventoryItem Ingredient;
    public int Count;
}
