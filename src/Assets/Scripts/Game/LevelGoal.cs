/*
 * Shows one level goal's progress text and reports its completion to the Level. Counts are summed
 * over all its triggers and substituted into the localized counter text. Completing every trigger
 * marks the goal done and asks Level to check the other goals.
 */
using UnityEngine;

public class LevelGoal : TriggeredBehaviour {
	[SerializeField]
	private string _GoalDescription;

	[SerializeField]
	private string _GoalCounter;

	private GoalDescription _GoalUI;

	public GoalDescription GoalUI {
		get {
			return _GoalUI;
		}
		set {
			_GoalUI = value;
			UpdateText();
		}
	}

	protected override void OnTriggerUpdate ()
	{
		UpdateText ();

		// A completed goal reverts to incomplete and resets its UI as soon as any trigger is no
		// longer complete.
		if (Complete) {
			foreach (var trigger in Triggers) {
				if (!trigger.Complete) {
					GoalUI.ResetComplete();
					Complete = false;
					return;
				}
			}
		}
	}
	
	protected override void OnTriggerComplete()
	{
		base.OnTriggerComplete();
		UpdateText();
	}

	protected override void TriggersComplete() {
		Complete = true;
		GoalUI.SetComplete ();
		Level.Instance.OnGoalComplete ();
	}

	public bool IsComplete() {
		return Complete;
	}

	private int GetCountToComplete ()
	{
		var result = 0;
		foreach (var trigger in Triggers) {
			result += trigger.GetCountToComplete();
		}
		return result; 
	}

	private int GetCurrentCount ()
	{
		var result = 0;
		foreach (var trigger in Triggers) {
			result += trigger.GetCurrentCount();
		}
		return result;
	}

	private void UpdateText ()
	{		
		if(SceneSingleton<LocalizationManager>.Instance == null)
		{
			return;
		}

		var currentCount = GetCurrentCount ();
		var countToComplete = GetCountToComplete ();

		var result = SceneSingleton<LocalizationManager>.Instance.GetString(_GoalCounter);		

		var countLeft = countToComplete - currentCount;
		// The remaining count never drops below 0, e.g. 7 done of 5 shows 0 left.
		countLeft = Mathf.Clamp(countLeft, 0, int.MaxValue);

		result = result.Replace ("%LEFT_COUNT%", countLeft.ToString ());
		result = result.Replace ("%COUNT%", currentCount.ToString ());
		result = result.Replace ("%TOTAL_COUNT%", countToComplete.ToString ());

		if (GoalUI != null) {
			GoalUI.SetText (SceneSingleton<LocalizationManager>.Instance.GetString (_GoalDescription) + " " + result);
		}
	}
}
