/*
 * Closes the LevelMessage on the same object once all its triggers complete or, when it has no
 * triggers, on a mouse click. LevelMessage.Awake calls Activate to start listening; Deactivate
 * stops listening, asks DialogManager to hide the message and stops any auto-close coroutine
 * stored in CloseCoroutine.
 */
using System.Collections;
using UnityEngine;

public class LevelMessageClose: TriggeredBehaviour 
{
	private LevelMessage _levelMessage;

	public override void Awake ()
	{
		_levelMessage = GetComponent<LevelMessage> ();
	}

	protected override void OnTriggerComplete ()
	{
		// Returns until every trigger is complete, so only the last trigger to finish marks this
		// component complete.
		foreach (Trigger trigger in Triggers) {
			if (!trigger.Complete) {
				return;
			}
		}

		Complete = true;

		TriggersComplete ();
	}

	public void Activate()
	{
		if (Triggers == null) {
			return;
		}

		foreach (Trigger trigger in Triggers) {
			if (trigger != null) {
				trigger.StartListening(OnTriggerUpdate, OnTriggerComplete);
			}
		}
	}

	public Coroutine CloseCoroutine;

	public void Deactivate()
	{
		if (Triggers == null) {
			return;
		}

		foreach (Trigger trigger in Triggers) {
			if (trigger != null) {
				trigger.StopListening();
			}
		}

		SceneSingleton<DialogManager>.Instance.HideDialog(_levelMessage);

		if (CloseCoroutine != null) {
			_levelMessage.StopCoroutine (CloseCoroutine);
		}
		CloseCoroutine = null;
	}

	protected override void TriggersComplete()
	{
		base.TriggersComplete ();

		if (_levelMessage == null || Triggers.Count <= 0) {
			return;
		}

		Deactivate();
	}

	public void Close()
	{
	}

	void Update()
	{
		if (!Input.GetMouseButtonUp(0)) {
			return;
		}

		// A tutorial ignores clicks for its first 3 real seconds, and each early click moves
		// ShowTime back one second; with clicks right after showing, the fourth one gets through.
		if (_levelMessage is Tutorial && Time.realtimeSinceStartup - _levelMessage.ShowTime < 3f)
		{
			_levelMessage.ShowTime--;
			return;
		}

		if (_levelMessage == null || ! _levelMessage.Container.gameObject.activeInHierarchy || Triggers != null && Triggers.Count > 0) {
			return;
		}

		StartCoroutine (LaterDeactivate ());
	}

	/// <summary>
	/// Later deactivation.
	/// </summary>
	/// <returns>The deactivate.</returns>
	private IEnumerator LaterDeactivate()
	{
		yield return new WaitForEndOfFrame ();

		Deactivate ();
	}
}
