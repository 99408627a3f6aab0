/*
 * Shows one resource in a tooltip as a sprite and a count text, with the text tinted by one of
 * three serialized colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipResourceIcon : MonoBehaviour
{
    [SerializeField] private Image Icon;
    [SerializeField] private Text CountText;
    [SerializeField] private Color NeutralColor = Color.white;
    [SerializeField] private Color EnoughColor = Color.white;
    /// <summary>
    /// The shortage colour defaults to a light red: full red with 0.2 green and blue.
    /// </summary>
    [SerializeField] private Color NotEnoughColor = new Color(1f, 0.2f, 0.2f, 1f);

    public void SetSprite(Sprite sprite)
    {
        Icon.sprite = sprite;
    }

    public void SetText(string text)
    {
        CountText.text = text;
    }

    /// <summary>
    /// Any value other than EnoughColor or NotEnoughColor falls to the neutral colour. Enough and
    /// Neutral both default to white, so they look the same until set in the inspector.
    /// </summary>
    public void SetTextColor(TooltipResourceTextColor color)
    {
        switch (color)
        {
            case TooltipResourceTextColor.EnoughColor:
                CountText.color = EnoughColor;
                break;
            case TooltipResourceTextColor.NotEnoughColor:
                CountText.color = NotEnoughColor;
                break;
            default:
                CountText.color = NeutralColor;
                break;
        }
    }
}
