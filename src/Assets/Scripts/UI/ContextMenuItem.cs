/*
 * One button in a level object's context menu, bound to a task by SetStateTask. While enabled, it
 * listens for resource changes and damaging-state changes and rechecks whether the task is
 * available, toggling the button and switching between the enabled and disabled icons. Hovering
 * flags the mouse as over UI and shows the task tooltip. Clicking an interactable item hides the
 * menu and queues the task on the level's task manager for the bound object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ContextMenuItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] Image Icon;
    [SerializeField] Button Button;

    Task Task;
    LevelObject LevelObject;

    public RectTransform GetIconTransform()
    {
        return Icon.rectTransform;
    }

	/// <summary>
	/// Availability is refreshed at once, so the item is correct before any event arrives. This
	/// must be called before events arrive, since UpdateAvailability reads Task.
	/// </summary>
	public void SetStateTask(LevelObject levelObject, Task task)
    {
        Task = task;
        LevelObject = levelObject;
        UpdateAvailability(null);
    }

    public void OnEnable()
    {
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            // Subscription happens only if the dispatcher exists at enable time; otherwise no
            // availability updates arrive until the item is enabled again.
            SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.ResourceValueChanged, UpdateAvailability);
        }
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.DamagingStateChange, UpdateAvailability);
        }
    }

    public void OnDisable()
    {
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.ResourceValueChanged, UpdateAvailability);
        }
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.DamagingStateChange, UpdateAvailability);
        }
    }

    #region PointerHandlers

    public void OnPointerClick(PointerEventData eventData)
    {
        if(Level.Instance == null)
        {
            return;
        }
        // This handler receives pointer clicks directly, so it repeats the interactable check
        // itself.
        if(!Button.interactable)
        {
            return;
        }
        // Resets the hover flag set in OnPointerEnter, then hides the menu and queues the task.
        Level.Instance.MouseIsOnUI = false;
        Level.Instance.ContextMenu.HideMenu();

        Level.Instance.TaskManager.AddTask(LevelObject, Task);    
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (Level.Instance == null)
        {
            return;
        }
        Level.Instance.MouseIsOnUI = true;
        Level.Instance.ContextMenu.ShowTooltipForTask(Task, LevelObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (Level.Instance == null)
        {
            return;
        }
        Level.Instance.MouseIsOnUI = false;
        Level.Instance.ContextMenu.HideTooltip();
    }
    #endregion

    private void UpdateAvailability(GameEvent gameEvent)
    {
        var available = Task.IsTaskAvailable();
        Button.interactable = available;
        Icon.sprite = available ? Task.TaskIcon.EnabledIcon : Task.TaskIcon.DisabledIcon;
        // SetNativeSize resizes the image to the pixel size of whichever sprite was just chosen.
        Icon.SetNativeSize();
    }
}
