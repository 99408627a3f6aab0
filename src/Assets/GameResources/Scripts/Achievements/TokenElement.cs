/*
 * Gallery token for an owned item: hovering shows a fixed tooltip key, and a click opens the
 * wooden table window at its index.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TokenElement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {
    [SerializeField]
    private InventoryItem _item;
    [SerializeField]
    private int tokenIndex;
    [SerializeField]
    private Achievs.WoodenTableWindow gallery;

    public void Awake() {
        // Ownership is checked once in Awake; a zero count hides the token.
        if (ProfileManager.GetCurrentProfile().GetInventoryItemCount(_item.GetItemType()) == 0) {
            gameObject.SetActive(false);
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        UI.UITooltip.Instance.Show("tooltip_wooden_table", null);
    }

    public void OnPointerExit(PointerEventData eventData) {
        UI.UITooltip.Instance.Hide();
    }

    public void OnPointerClick(PointerEventData eventData) {
        // Hides the hover tooltip once the gallery opens.
        gallery.Show(tokenIndex);
        UI.UITooltip.Instance.Hide();
    }
}
