/*
 * Shows a fixed tooltip text on hover, but only while this object's Button is interactable.
 * Leaving the button always hides the tooltip.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonWithTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private string _text;

    public void OnPointerEnter(PointerEventData eventData)
    {
        var button = GetComponent<UnityEngine.UI.Button>();
        if(button.interactable)
           UI.UITooltip.Instance.Show(_text);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        UI.UITooltip.Instance.Hide();
    }
}
