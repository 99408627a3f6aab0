/*
 * Gives other code read-only access to the level's UI parts, and pauses and resumes the level
 * through the pause window.
 */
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
    [SerializeField] private PopupWindow _PauseWindow;

    public ContextMenu ContextMenu => _ContextMenu;
    public GoalPanel GoalPanel => _GoalPanel;
    public MainResourcePanel MainResourcePanel => _MainResourcePanel;
    public ResourcePanel AdditionalResourcePanel => _AdditionalResourcePanel;
    public ResourcePanel BonusPanel => _BonusPanel;
    public Statistics StatisticsWindow => _StatisticsWindow;
    public Text StartText => _StartText;

    // Losing the focus pauses the level until the player resumes it.
    public void OnApplicationFocus(bool focus)
    {
        // Nothing happens with no level or after the level is complete. Regaining focus never
        // resumes the level; the player must do it.
        if (!focus && Level.Instance != null && !Level.Instance.IsComplete())
        {
            Pause();
        }
    }

    public void Pause()
    {
        // The level's Paused flag is set before the window appears.
        Level.Instance.Paused = true;
        _PauseWindow.Show();
    }

    public void Resume()
    {
        // This undoes Pause in reverse order: the window closes, then the level runs again.
        _PauseWindow.Close();
        Level.Instance.Paused = false;
    }
}
