/*
 * Shows a single inventory item whose icon switches between its active and inactive sprites based
 * on the current profile. The icon is refreshed on enable and on each InventoryItemUpdate event.
 * UpdateSlot is virtual so derived slots can extend it, and ItemCount keeps the last count read.
 * Hovering shows the item's name plus the description for its current grade.
 */
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    public InventoryItem Item;
    [SerializeField]
    protected Image Icon;
    /// <summary>
    /// Level number from which the item looks active even with a count of zero; a value of 0 or
    /// less turns this off.
    /// </summary>
    public int ActiveAfterLevel;
    protected int ItemCount;

    public void OnEnable()
    {
        GameEventDispatcher.Instance.AddEventListener(GameEventType.InventoryItemUpdate, OnItemUpdateEvent);
        UpdateSlot();
    }

    public void OnDisable()
    {
        if (GameEventDispatcher.Instance != null)
        {
            GameEventDispatcher.Instance.RemoveEventListener(GameEventType.InventoryItemUpdate, OnItemUpdateEvent);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (Item.LocaleInfo != null && Item.LocaleInfo.Count > 0)
        {
            int upgradeInfoIndex = ProfileManager.GetCurrentProfile().GetInventoryItemGrade(Item.GetItemType()) - 1;
            upgradeInfoIndex = Mathf.Clamp(upgradeInfoIndex, 0, Item.LocaleInfo.Count - 1);
            UITooltip.Instance.Show(Item.LocaleName, Item.LocaleInfo[upgradeInfoIndex]);
        }
        else
        {
            UITooltip.Instance.Show(Item.LocaleName);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        UITooltip.Instance.Hide();
    }

    private void OnItemUpdateEvent(GameEvent gameEvent)
    {
        UpdateSlot();
    }

    protected virtual void UpdateSlot()
    {
        if (Icon != null)
        {
            ItemCount = ProfileManager.GetCurrentProfile().GetInventoryItemCount(Item.GetItemType());
            // Example: with count 0, ActiveAfterLevel 3 and highest available level 4, the active
            // sprite is shown; with level 2, the inactive one is shown.
            if (ItemCount != 0 || (ActiveAfterLevel > 0 && SceneSingleton<StorylineManager>.Instance.GetMaxAvailableLevelNumber() >= ActiveAfterLevel))
            {
                Icon.sprite = Item.GetActiveSprite();
            }
            else
            {
                Icon.sprite = Item.GetInActiveSprite();
            }
        }
    }
}
