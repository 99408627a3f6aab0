using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A bonus in the bonus panel, named after it: a click pays its costs (and one of its gathered drops) and turns it
// on for its duration. It shows the active sprite while it can be used, and its title and info when hovered.
public class BonusIndicator : MonoBehaviour, IResourceIndicator, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Text ValueText;
    [SerializeField]
    private Button Button;

    private LevelBonus _Bonus;
    // The type of the bonus drop, or null for a bonus of the player's items.
    private string _ResourceType;
    private int _Count;

    public LevelBonus Bonus { get { return _Bonus; } }

    public void SetBonus(LevelBonus bonus, string resourceType)
    {
        _Bonus = bonus;
        _ResourceType = resourceType;
        name = bonus.name;
        ValueText.text = "";
    }

    public void UpdateCount(int value)
    {
        _Count = value;
        ValueText.text = value.ToString();
    }

    public void Update()
    {
        Button.interactable = IsUsable();
        Icon.sprite = Button.interactable ? _Bonus.GetActiveSprite() : _Bonus.GetInactiveSprite();
    }

    private bool IsUsable()
    {
        return !_Bonus.IsActive() && (_ResourceType == null || _Count > 0) && _Bonus.GetCosts().TrueForAll(cost => cost.IsAvailable());
    }

    public void OnClick()
    {
        if (!IsUsable())
        {
            return;
        }
        foreach (TaskCost cost in _Bonus.GetCosts())
        {
            if (cost.GetCostType() == TaskCostType.ResourceCost)
            {
                Level.Instance.ModifyResourceCount(cost.GetResourceType(), -cost.GetCount());
            }
        }
        if (_ResourceType != null)
        {
            Level.Instance.ModifyResourceCount(_ResourceType, -1);
        }
        // The level runs it: the indicator is freed when its last drop is used.
        Level.Instance.StartCoroutine(EnableForDuration(_Bonus));
    }

    private static IEnumerator EnableForDuration(LevelBonus bonus)
    {
        float duration = bonus.GetDuration();
        bonus.EnableBonus();
        yield return new WaitForSeconds(duration);
        bonus.DisableBonus();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Level.Instance.MouseIsOnUI = true;
        InventoryItem item = _Bonus.GetInventoryItem();
        int grade = item != null ? ProfileManager.GetCurrentProfile().GetInventoryItemGrade(item.GetItemType()) : 0;
        UI.UITooltip.Instance.Show(_Bonus.TitleText, grade > 0 ? _Bonus.GetInfoText(grade) : _Bonus.InfoText);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Level.Instance.MouseIsOnUI = false;
        UI.UITooltip.Instance.Hide();
    }
}
