using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialogs manager.
/// </summary>
public class DialogManager : SceneSingleton<DialogManager>
{
	/// <summary>
	/// Current message on screen.
	/// </summary>
	private LevelMessage _activeMessage;

	/// <summary>
	/// Queue for other messages.
	/// </summary>
	private Queue<LevelMessage> _levelMessagesQueue;

	/// <summary>
	/// First level tutorial.
	/// </summary>
	private Tutorial firstLevelTutor;

	/// <summary>
	/// Gets the active message.
	/// </summary>
	/// <value>The active message on screen.</value>
	public LevelMessage ActiveMessage
	{
		get
		{
			return _activeMessage;
		}
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	protected override void Init()
	{
		_levelMessagesQueue = new Queue<LevelMessage>();

		LevelCameraCenter cameraCenter = FindObjectOfType<LevelCameraCenter>();

		Tutorial[] tutorials = GetComponentsInChildren<Tutorial>(true);

		// Tutorials marked UITutorial keep their own layout; the others are centred with a 4:3
		// size taken from the parent's height.
		foreach (Tutorial tutorial in tutorials)
		{
			if (tutorial.UITutorial)
			{
				continue;
			}

			RectTransform tutorialRectTransform = (RectTransform)tutorial.transform;
			tutorialRectTransform.anchorMin = new Vector2(0.5f, 0.5f);
			tutorialRectTransform.anchorMax = new Vector2(0.5f, 0.5f);
			tutorialRectTransform.pivot = new Vector2(0.5f, 0.5f);
			float height = ((RectTransform)tutorialRectTransform.parent).rect.height;
			// For example, a parent height of 600 gives a width of 800.
			float width = height * 4f / 3f;
			tutorialRectTransform.sizeDelta = new Vector2(width, height);
			// Shift is half the free width times CameraOffset: manager width 1200, tutorial width
			// 800, offset 1 gives 200; offset 0 keeps it centred. A LevelCameraCenter must exist
			// when any such tutorial exists.
			tutorialRectTransform.anchoredPosition = new Vector2((((RectTransform)transform).rect.width - width) * cameraCenter.CameraOffset / 2f, 0f);
		}
	}

	/// <summary>
	/// Subscribe.
	/// </summary>
	private void OnEnable()
	{
		if (GameEventDispatcher.Instance != null) {
			GameEventDispatcher.Instance.AddEventListener (GameEventType.LevelStarted, OnLevelStart);
		}
	}

	/// <summary>
	/// Unsubscribe.
	/// </summary>
	private void OnDisable() {
		if (GameEventDispatcher.Instance != null) {
			GameEventDispatcher.Instance.RemoveEventListener (GameEventType.LevelStarted, OnLevelStart);
		}
	}
		
	/// <summary>
	/// On level start callback.
	/// </summary>
	/// <param name="gameEvent">Game event.</param>
	private void OnLevelStart(GameEvent gameEvent)
	{
		// A parked tutorial is shown once, on the first LevelStarted after it was parked, then
		// forgotten.
		if (firstLevelTutor == null) {
			return;
		}

		ShowDialog (firstLevelTutor);

		firstLevelTutor = null;
	}
	
	/// <summary>
	/// Shows the level message dialog.
	/// </summary>
	/// <param name="levelMessage">Level message.</param>
	public virtual void ShowDialog(LevelMessage levelMessage)
	{
		if (levelMessage == null) {
			return;
		}

		// Only one message is on screen; later ones wait in first-in, first-out order.
		if (_activeMessage != null) {
			_levelMessagesQueue.Enqueue(levelMessage);
			return;
		}

		PerformShowDialog (levelMessage);
	}

	/// <summary>
	/// Performs showing the dialog.
	/// </summary>
	/// <param name="message">Message.</param>
	private void PerformShowDialog(LevelMessage message)
	{
		Tutorial tutorial = message as Tutorial;
		// A tutorial that may not appear before start is parked rather than shown; _activeMessage
		// stays null, so the next ShowDialog call shows at once instead of queueing.
		if (tutorial != null && !Level.Instance.Started && !tutorial.ShowBeforeStart) {
			if (firstLevelTutor != null) {
				_levelMessagesQueue.Enqueue (tutorial);
			} else {
				firstLevelTutor = tutorial;
			}
		} else {
			_activeMessage = message;
			_activeMessage.Show ();

			SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent (new GameEvent (GameEventType.DialogShow, message));
		}
	}

	/// <summary>
	/// Hides the level message.
	/// </summary>
	/// <param name="levelMessage">Level message.</param>
	public virtual void HideDialog(LevelMessage levelMessage)
	{
		if (levelMessage == null) {
			return;
		}

		// Hiding a message that is not the active one does nothing, and a queued copy stays
		// queued.
		if (_activeMessage != levelMessage || _activeMessage == null) {
			return;
		}

		_activeMessage.Hide ();

		LevelMessage hideDialog = _activeMessage;

		// Cleared before the next message is shown, so listeners receive the next DialogShow
		// before this DialogHide.
		_activeMessage = null;
		if (_levelMessagesQueue.Count > 0) {
			PerformShowDialog(_levelMessagesQueue.Dequeue ());
		}

		SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent (new GameEvent (GameEventType.DialogHide, hideDialog));
	}
}
