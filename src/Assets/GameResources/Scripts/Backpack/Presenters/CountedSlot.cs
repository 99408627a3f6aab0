/*
 * Item slot that adds a frame and counter for ItemCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountedSlot : ItemSlot {
    [SerializeField]
    private Image Background;
    [SerializeField]
    private Image CountFrame;
    [SerializeField]
    private Text Counter;
    [SerializeField]
    private Sprite ActiveFrame;
    [SerializeField]
    private Sprite InactiveFrame;

    protected override void UpdateSlot() {
        base.UpdateSlot();
        // A zero count gives the inactive frame and hides the count frame, though the text is
        // still set to 0.
        Background.sprite = ItemCount > 0 ? ActiveFrame : InactiveFrame;
        CountFrame.gameObject.SetActive(ItemCount > 0);
        Counter.text = ItemCount.ToString();
    }
}
