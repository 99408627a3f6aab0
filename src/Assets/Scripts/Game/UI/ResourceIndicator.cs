/*
 * Shows one level resource as an icon and a count. While the pointer is over it, the level's
 * MouseIsOnUI flag is set and the shared tooltip shows the resource description. SetLevelResource
 * fills the description, so it must run before hover for the tooltip to have text.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ResourceIndicator : MonoBehaviour, IResourceIndicator, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private UnityEngine.UI.Image Icon;
    [SerializeField]
    private UnityEngine.UI.Text ValueText;

    private string ResourceDescription;
    private string _ResourceType;

    public void SetLevelResource(LevelResource levelResource)
    {
        ResourceDescription = levelResource.GetResourceDescription();
        _ResourceType = levelResource.GetResourceType();
        Icon.sprite = levelResource.GetResourceIcon();
        UpdateCount(levelResource.ResourceCount);
    }

    public void UpdateCount(int value)
    {
        ValueText.text = value.ToString();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // With no active level, neither the UI flag nor the tooltip is touched.
        if (Level.Instance == null)
            return;
        Level.Instance.MouseIsOnUI = true;
        if(UI.UITooltip.Instance != null)
            UI.UITooltip.Instance.Show(ResourceDescription);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (Level.Instance == null)
            return;
        Level.Instance.MouseIsOnUI = false;
        if (UI.UITooltip.Instance != null)
            UI.UITooltip.Instance.Hide();
    }
}
