/*
 * Waits for a list of triggers to complete, then runs TriggersComplete once. Triggers are
 * subscribed on enable and unsubscribed on disable. Each trigger completion rechecks the whole
 * list, and ForceComplete skips that check but uses the same once-only flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggeredBehaviour : MonoBehaviour
{
	[HideInInspector] public List<Trigger>		Triggers;
	[HideInInspector] public bool				Complete;

	public bool IsComplete => Complete;

	public virtual void Awake()
	{
		Complete = false;
	}

	public virtual void OnEnable()
	{
		if (Triggers != null)
		{
			foreach (Trigger trigger in Triggers)
			{
				trigger.StartListening(OnTriggerUpdate, OnTriggerComplete);
			}
		}
		
		// The list is checked right away, so an empty list, or triggers that already report
		// complete, completes the behaviour as soon as it is enabled.
		OnTriggerComplete();
	}

	public virtual void OnDisable()
	{
		if (Triggers == null)
		{
			return;
		}
		
		foreach (Trigger trigger in Triggers)
		{
			trigger.StopListening();
		}
	}

	protected virtual void OnTriggerComplete()
	{
		foreach (Trigger trigger in Triggers)
		{
			if (!trigger.Complete)
			{
				return;
			}
		}

		if (Complete)
		{
			return;
		}

		Complete = true;

		TriggersComplete();
	}

	public void ForceComplete()
	{
		if (Complete)
		{
			return;
		}

		Complete = true;

		TriggersComplete();
	}

	protected virtual void OnTriggerUpdate()
	{

	}

	protected virtual void TriggersComplete()
	{
		
	}
}
