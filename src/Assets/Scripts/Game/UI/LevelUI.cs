using UnityEngine;
using UnityEngine.UI;

public class LevelUI : MonoBehaviour
{
    [SerializeField] private ContextMenu _ContextMenu;
    [SerializeField] private GoalPanel _GoalPanel;
    [SerializeField] private MainResourcePanel _MainResourcePanel;
    [SerializeField] private ResourcePanel _AdditionalResourcePanel;
    [SerializeField] private ResourcePanel _BonusPanel;
    [SerializeField] private Statistics _StatisticsWindow;
    [SerializeField] private Text _StartText;

    public ContextMenu ContextMenu => _ContextMenu;
    public GoalPanel GoalPanel => _GoalPanel;
    public MainResourcePanel MainResourcePanel => _MainResourcePanel;
    public ResourcePanel AdditionalResourcePanel => _AdditionalResourcePanel;
    public ResourcePanel BonusPanel => _BonusPanel;
    public Statistics StatisticsWindow => _StatisticsWindow;
    public Text StartText => _StartText;

    public void OnApplicationFocus(bool focus)
    {
    }
}
