using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapDialogManager : DialogManager
{
	/// <summary>
	/// List of map dialogs which correspond to storyline levels.
	/// </summary>
	[SerializeField]
	private List<Dialog> MapLevelDialogs;

	/// <summary>
	/// Comics link.
	/// </summary>
	[SerializeField]
	private ComicsContainer Comics;

	/// <summary>
	/// True during the one-second pause between the end of comics and the stored dialog appearing.
	/// </summary>
	public bool waitAppear = false;
	/// <summary>
	/// Subtracted when mapping a level to MapLevelDialogs: LevelId 5 with offset 2 gives index 2.
	/// LevelId must exceed offset.
	/// </summary>
	public int offset = 0;

	/// <summary>
	/// The active map dialog.
	/// </summary>
	private Dialog activeDialog;

	/// <summary>
	/// Shows completion dialog when comics complete.
	/// </summary>
	/// <param name="gameEvent">Game event.</param>
	private void UnLockDialogs(GameEvent gameEvent)
	{
		StartCoroutine (DelayedUnlock ());
	}

	/// <summary>
	/// Delayeds the unlock.
	/// </summary>
	/// <returns>The unlock.</returns>
	private IEnumerator DelayedUnlock()
	{
		waitAppear = true;
		yield return new WaitForSeconds (1f);
		waitAppear = false;
		// activeDialog is typed Dialog, so this binds to the private ShowDialog(Dialog) overload,
		// which accepts null and skips the unlock-trigger check and the DialogShow event.
		ShowDialog (activeDialog);
	}

	/// <summary>
	/// Подписка на события
	/// </summary>
	private void OnEnable()
	{
		// Unlike OnDisable, there is no null check here, so the dispatcher must exist when this
		// component is enabled.
		SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelUnlocked, SetActiveDialog);
		SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelButtonClicked, SetActiveBonusDialog);
		SceneSingleton<GameEventDispatcher>.Instance.AddEventListener (GameEventType.ComicsEnded, UnLockDialogs);
	}

	/// <summary>
	/// Отписка от событий
	/// </summary>
	private void OnDisable()
	{
		if (SceneSingleton<GameEventDispatcher>.Instance == null)
		{
			return;
		}
		SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelUnlocked, SetActiveDialog);
		SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelButtonClicked, SetActiveBonusDialog);
		SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener (GameEventType.ComicsEnded, UnLockDialogs);
	}

	private void SetActiveDialog (GameEvent gameEvent)
	{
		if (gameEvent != null && gameEvent.Target != null)
		{
			// Target is expected to be a StorylineLevel.
			StartCoroutine (DelayedSet (gameEvent.Target as StorylineLevel));
		}
	}

	/// <summary>
	/// Sets the active dialog.
	/// </summary>
	/// <param name="level">Level.</param>
	private IEnumerator DelayedSet (StorylineLevel level)
	{
		yield return new WaitForSeconds (1f);
		// Bonus level dialogs are skipped here; SetActiveBonusDialog shows them when the level
		// button is clicked.
		if (!level.BonusLevel) {
			// While comics play, only the latest dialog is kept and shown after ComicsEnded.
			if (Comics.IsShowing) {
				activeDialog = MapLevelDialogs [level.LevelId - 1 - offset];
			} else {
				ShowDialog (MapLevelDialogs [level.LevelId - 1 - offset]);
			}
		}
	}

	private void SetActiveBonusDialog(GameEvent gameEvent)
	{
		if (gameEvent != null && SceneSingleton<StorylineManager>.Instance.GetCurrentLevel().BonusLevel)
		{
			// Shown directly, with no DialogShow event and no unlock-trigger check.
			MapLevelDialogs[SceneSingleton<StorylineManager>.Instance.GetCurrentLevel().LevelId - 1 - offset].Show ();
		}
	}

    /// <summary>
    /// Аналог в LevelDialogManager без триггеров
    /// </summary>
    /// <param name="levelMessage"></param>
    public override void ShowDialog(LevelMessage levelMessage)
    {
        // Replaces the base queue: map dialogs show at once, so several can be visible. A message
        // that is not a Dialog becomes null.
        Dialog dialog = levelMessage as Dialog;
        if (Comics != null && Comics.IsShowing) {
            activeDialog = dialog;
        } else {
            ShowMapDialog (dialog);
        }
    }

    /// <summary>
    /// Скрывает диалоговое окно
    /// </summary>
    /// <param name="levelMessage"></param>
    public override void HideDialog(LevelMessage levelMessage)
    {
        if (levelMessage != null)
        {
            // Hard cast: any message that is not a Dialog throws. The base active message and
            // queue are not touched.
            Dialog dialog = (Dialog) levelMessage;
            dialog.Hide();
            SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.DialogHide, levelMessage));
        }
    }

    private void ShowDialog (Dialog dlg)
	{
        if (dlg != null) {
            dlg.Show ();
        }

        // Cleared so a later ComicsEnded does not show the same dialog again.
        activeDialog = null;
	}

    private void ShowMapDialog(Dialog dlg)
    {
        //Quick dirty Hack
        //if level dialog has levelLockTrigger, it won't show on map

        bool hasUnlockTrigger = dlg.Triggers.Any(x => x is LevelUnlockedTrigger);
        // Here DialogShow is dispatched before Show, the reverse of the base manager.
        if (!hasUnlockTrigger)
        {
            SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.DialogShow, dlg));
            dlg.Show();
        }

        activeDialog = null;
    }
}
