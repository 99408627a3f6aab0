/*
 * Builds a radial menu around a level object's state, with one button per task whose target state
 * the object actually has, and drives the tooltips that describe those tasks. Buttons come from
 * the scene's PrefabsCache, are parented to this object and are fanned out 30 degrees apart. The
 * whole fan is turned when the menu sits too near a canvas edge. There is one simple tooltip, one
 * inner tooltip and a pool of cloud tooltips. Each cloud is tied to a level object through
 * CurrentLevelObject and counts as free while that is null.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ContextMenu : MonoBehaviour
{
    [SerializeField] GameObject ContextMenuPrefab;

    [SerializeField] TooltipLevelObject LevelObjectTooltip;
    [SerializeField] TooltipLevelObject LevelObjectInnerTooltip;
    [SerializeField] List<CloudTooltip> CloudTooltips;
    TooltipLevelObject ActiveTooltip;

    /// <summary>
    /// Button instances for the current menu; the list is created lazily in ShowMenuForState before
    /// Clear reads it.
    /// </summary>
    List<GameObject> menuItems;

    RectTransform menuRect;
    RectTransform rootCanvasRect;

    /// <summary>
    /// State whose menu is open, so HideMenu(state) only closes the menu it was asked about.
    /// </summary>
    LevelObjectState _activeContextState;

    public void Awake()
    {
        // Hands the button prefab to the scene PrefabsCache up front, because ShowMenuForState
        // takes every button instance from that cache.
        SceneSingleton<PrefabsCache>.Instance.CheckPrefabForCache(ContextMenuPrefab, PrefabsCachePriority.Slowly);
    }

    public void ShowMenuForState(LevelObjectState state)
    {
        if (menuItems == null)
        {
            menuItems = new List<GameObject>();
        }
        Clear();
        var newPosition = state.gameObject.transform.position;
        transform.position = new Vector3(newPosition.x, newPosition.y, 0);

        // Counts only tasks whose target state exists on the object, using the same filter as the
        // loop below, so the fan is centred on the buttons actually drawn.
        int correctTasksCount = state.Tasks.Count;
        foreach (var stateTask in state.Tasks)
            if (state.LevelObject.HasState(stateTask.TargetStateDescription.GetStateName()) == false)
                correctTasksCount--;

        // The start angle centres the fan: with 3 shown tasks it is 30, and stepping by 30 gives
        // 30, 0 and -30. Subtracting the corner correction then turns the whole fan.
        float angle = 15 * correctTasksCount - 15;
        angle -= CorrectAngleAboutCorners();
        var number = 0;
        _activeContextState = state;
        foreach (var stateTask in state.Tasks)
        {
            if (state.LevelObject.HasState(stateTask.TargetStateDescription.GetStateName()) == false)
                continue;

            var instance = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(ContextMenuPrefab, null);
            var button = instance.GetComponent<ContextMenuItem>();
            button.SetStateTask(state.LevelObject, stateTask);
            instance.transform.SetParent(transform, false);
            // The icon is counter-rotated by the item's angle, so it stays upright while the item
            // itself is rotated into its slot.
            button.GetIconTransform().Rotate(new Vector3(0, 0, -angle));
            instance.transform.localPosition = new Vector3(0, 0, 0);
            instance.transform.Rotate(new Vector3(0, 0, angle));
            menuItems.Add(instance);
            angle -= 360/12;
            number++;
        }
        // The menu is activated, and ContextMenuShowed sent, only when at least one button was
        // made.
        if (number > 0)
        {
            gameObject.SetActive(true);
            SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.ContextMenuShowed, state.LevelObject));
        }
    }

    public void HideMenu(LevelObjectState state)
    {
        if (_activeContextState == state)
        {
            HideMenu();
        }
    }

    public void HideMenu()
    {
        _activeContextState = null;
        LevelObjectTooltip.Hide();
        LevelObjectInnerTooltip.Hide();
        gameObject.SetActive(false);
        Level.Instance.MouseIsOnUI = false;
    }

    public void ShowTooltipProduce(string header, List<IResource> resources, List<int> count)
    {
        LevelObjectTooltip.Show();
        LevelObjectTooltip.SetHeader(header);
        LevelObjectTooltip.SetProduce(resources, count);
    }

    bool CloudShowedFor(LevelObject levelObject)
    {
        foreach (var cloudTooltip in CloudTooltips)
        {
            if (cloudTooltip.CurrentLevelObject == levelObject)
                return true;
        }
        return false;
    }

    public void ShowSignalForTask(Task task, LevelObject levelObject)
    {
        // A level object gets at most one cloud at a time; further signals for it are dropped.
        if (CloudShowedFor(levelObject))
            return;
        if (task.TooltipType == TooltipType.CloudTooltip)
        {
            var drops = levelObject.GetTaskDrops(task);
            // Takes the first free cloud and places it 1 unit right and 2 units up from the
            // object; when every cloud is busy, no signal is shown.
            foreach (var cloudTooltip in CloudTooltips)
            {
                if (cloudTooltip.CurrentLevelObject == null)
                {
                    cloudTooltip.CurrentLevelObject = levelObject;
                    cloudTooltip.transform.position = new Vector3(levelObject.transform.position.x + 1f, levelObject.transform.position.y + 2, 0);
                    cloudTooltip.ShowSignal();

                    if (drops.Count > 0)
                    {
                        // A finite drop shows only its total count. Other drops are shown
                        // alongside the task's current costs, and a task with no drops shows costs
                        // only.
                        if (drops[0].CountType == DropCountType.FiniteAtAll || drops[0].CountType == DropCountType.FiniteOnLevel)
                        {
                            cloudTooltip.SetProduce(new List<IResource>() { drops[0].DropPrefab.GetComponent<IResource>() }, new List<int>() { drops[0].TotalCount });
                        }
                        else
                        {
                            cloudTooltip.SetCostsAndProduce(task.GetCurrentCosts(), drops);
                        }
                    }
                    else
                    {
                        cloudTooltip.SetCosts(task.GetCurrentCosts());
                    }
                    break;
                }
            }
        }
    }

    public void ShowTooltipForTask(Task task, LevelObject levelObject)
    {
        List<DropToProduce> drops = levelObject.GetTaskDrops(task);
        switch (task.TooltipType)
        {
            case TooltipType.SimpleTooltip:
                ActiveTooltip = LevelObjectTooltip;
                break;
            case TooltipType.InnerTooltip:
                ActiveTooltip = LevelObjectInnerTooltip;
                break;
            // Picks the first free cloud without setting its CurrentLevelObject, and returns
            // without showing anything if none is free.
            case TooltipType.CloudTooltip:
                if (CloudShowedFor(levelObject))
                    return;
                ActiveTooltip = null;
                foreach (var cloudTooltip in CloudTooltips)
                {
                    if (cloudTooltip.CurrentLevelObject == null)
                    {
                        ActiveTooltip = cloudTooltip;
                        cloudTooltip.transform.position = new Vector3(levelObject.transform.position.x + 1f, levelObject.transform.position.y + 2, 0);
                        break;
                    }
                }
                if (ActiveTooltip == null)
                    return;
                break;
        }

        if (drops.Count == 0 && task.GetCurrentCosts().Count == 0)
        {
            return;
        }

        ActiveTooltip.Show();

        if (drops.Count > 0)
        {
            // Because && binds tighter than ||, FiniteAtAll drops always show only their total,
            // while FiniteOnLevel drops do so only when ShowRemains is set. Otherwise costs and
            // drops are listed together.
            if (drops[0].CountType == DropCountType.FiniteAtAll || drops[0].CountType == DropCountType.FiniteOnLevel && drops[0].ShowRemains)
            {
                if (ActiveTooltip != null)
                {
                    ActiveTooltip.SetHeader(task.TaskName);
                }
                if (ActiveTooltip != null)
                {
                    ActiveTooltip.SetProduce(new List<IResource>() { drops[0].DropPrefab.GetComponent<IResource>() }, new List<int>() { drops[0].TotalCount });
                }
            }
            else
            {
                if (ActiveTooltip != null)
                {
                    ActiveTooltip.SetHeader(task.TaskName);
                }
                ActiveTooltip.SetCostsAndProduce(task.GetCurrentCosts(), drops);
            }
        }
        else
        {
            if (ActiveTooltip != null)
            {
                ActiveTooltip.SetHeader(task.TaskName);
            }
            ActiveTooltip.SetCosts(task.GetCurrentCosts());
        }
    }

    public void ShowTooltipForSign(string header, List<TaskCost> taskCosts)
    {
        ActiveTooltip = LevelObjectTooltip;
        ActiveTooltip.Show();
        ActiveTooltip.SetHeader(header);
        ActiveTooltip.SetCosts(taskCosts);
    }

    /// <summary>
    /// Clouds still in their signal period ignore Hide, and any tooltip ignores Hide until the end
    /// of the frame it was shown in.
    /// </summary>
    public void HideTooltip()
    {
        LevelObjectTooltip.Hide();
        LevelObjectInnerTooltip.Hide();
        foreach (var cloudTooltip in CloudTooltips)
        {
            cloudTooltip.Hide();
        }
    }

    void Clear()
    {
        foreach (var menuItem in menuItems)
        {
            Destroy(menuItem);
        }
    }

    /// <summary>
    /// Returns an angle that is subtracted from the fan's start angle. It is 0 when the menu, with
    /// a 70-unit margin, fits inside the canvas; otherwise the larger overshoot picks a turn.
    /// Example: a horizontal distance of -50 and a vertical distance of 10 give |-50| &gt;= |10|,
    /// so a menu with anchored y above 0 gets -180, which turns the fan half a circle.
    /// </summary>
    float CorrectAngleAboutCorners()
    {
        if (menuRect == null)
        {
            menuRect = GetComponent<RectTransform>();
        }
        if (rootCanvasRect == null)
        {
            rootCanvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        }
        var canvasVector = new Vector2();
        // Canvas size is taken as the rect size times local scale times 100; half of it bounds the
        // menu's anchored position below.
        canvasVector.x = rootCanvasRect.rect.width * rootCanvasRect.transform.localScale.x * 100;
        canvasVector.y = rootCanvasRect.rect.height * rootCanvasRect.transform.localScale.y * 100;

        var distToHorizontalCorner = canvasVector.x / 2 - Mathf.Abs(menuRect.anchoredPosition.x) - menuRect.rect.width / 2 - 70;
        var distToVerticalCorner = canvasVector.y / 2 - Mathf.Abs(menuRect.anchoredPosition.y) - menuRect.rect.height / 2 - 70;

        if (distToHorizontalCorner >= 0 && distToVerticalCorner >= 0)
            return 0;

        if (Mathf.Abs(distToHorizontalCorner) >= Mathf.Abs(distToVerticalCorner))
        {
            if (menuRect.anchoredPosition.y > 0)
                return -180;
            return 0;
        }
        else
        {
            if (menuRect.anchoredPosition.x > 0)
                return -90;
            return 90;
        }
    }
}
