/*
 * Shows one equipment slot whose content is read from the current profile under a key built from
 * this object's name and the names of its two ancestors. On enable and on each InventoryItemUpdate
 * event, it re-reads the equipped item type, sets the button and icon state, and picks the sprite
 * from PossibleItems by matching item type. Hovering shows a tooltip for the equipped item's
 * current grade. Clicking unequips the item, broadcasts the update to registered listeners and
 * then saves the profile.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HeroSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    [SerializeField]
    private List<InventoryItem> PossibleItems;
    [SerializeField]
    private Button Button;
    [SerializeField]
    private Image Icon;

    /// <summary>
    /// Item type string taken from the profile, or null when the slot is empty; null drives IsFree,
    /// the button state and whether the icon is shown.
    /// </summary>
    private string EquippedItem;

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

    public string GetFullId()
    {
        // The names are joined without separators, so grandparent "A", parent "B" and slot "C"
        // give the key "ABC".
        return transform.parent.parent.name + transform.parent.name + name;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (EquippedItem != null)
        {
            InventoryItem item = null;
            foreach (var it in PossibleItems)
            {
                if (it.GetItemType() == EquippedItem)
                {
                    item = it;
                    break;
                }
            }
            if (item.LocaleInfo != null && item.LocaleInfo.Count > 0)
            {
                // Grades are treated as starting at 1, so grade 1 maps to entry 0; the clamp turns
                // grade 0 into index 0, and grade 5 with three entries into index 2.
                int upgradeInfoIndex = ProfileManager.GetCurrentProfile().GetInventoryItemGrade(item.GetItemType()) - 1;
                upgradeInfoIndex = Mathf.Clamp(upgradeInfoIndex, 0, item.LocaleInfo.Count - 1);
                UITooltip.Instance.Show(item.LocaleName, item.LocaleInfo[upgradeInfoIndex]);
            }
            else
            {
                UITooltip.Instance.Show(item.LocaleName);
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        UITooltip.Instance.Hide();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        UITooltip.Instance.Hide();
    }

    private void OnItemUpdateEvent(GameEvent gameEvent)
    {
        UpdateSlot();
    }

    private void UpdateSlot()
    {
        EquippedItem = ProfileManager.GetCurrentProfile().GetEquippedItemType(GetFullId());

        Button.interactable = EquippedItem != null;
        Icon.gameObject.SetActive(EquippedItem != null);
        if (EquippedItem != null)
        {
            foreach (var b in PossibleItems)
            {
                if (b.GetItemType() == EquippedItem)
                {
                    Icon.preserveAspect = true;
                    Icon.sprite = b.GetActiveSprite();
                    break;
                }
            }
        }
    }

    public bool IsFree()
    {
        return EquippedItem == null;
    }

    public void OnClick()
    {
        if (!IsFree())
        {
            // The profile is changed before the dispatch so that listeners re-reading it in
            // UpdateSlot see the new state; saving runs last.
            ProfileManager.GetCurrentProfile().UnequipItem(EquippedItem);
            GameEventDispatcher.Instance.DispatchEvent(new GameEvent(GameEventType.InventoryItemUpdate, EquippedItem));
			SceneSingleton<ProfileManager>.Instance.Save();
        }
    }
}
