/*
 * Base for level goals stored as ScriptableObject assets. A caller passes update and completion
 * callbacks to StartListening. Subclasses subscribe OnEvent to dispatcher event types, call
 * OnUpdate on progress and call OnTrigger on completion. The default OnTrigger marks the trigger
 * complete, fires the completion callback, then calls StopListening to clear the callbacks. By
 * default a trigger is a single step: 1 to complete, with a current count of 0 or 1.
 */
#pragma warning disable 0649

using UnityEngine;

public class Trigger : ScriptableObject
{
    protected bool _Complete = false;

    public bool Complete
    {
        get
        {
            return _Complete;
        }
    }

    private event TriggerCompleteDelegate CompleteDelegate;
    private event TriggerUpdateDelegate UpdateDelegate;

    public virtual void StartListening(TriggerUpdateDelegate updateDelegate, TriggerCompleteDelegate completeDelegate)
    {
        _Complete = false;
        // Callbacks are added with +=, so calling StartListening twice without StopListening
        // registers each callback twice and fires it twice.
        CompleteDelegate += completeDelegate;
        UpdateDelegate += updateDelegate;
    }

    public virtual void StopListening()
    {
        // Clears both callback lists outright; dispatcher subscriptions are removed only by
        // subclass overrides.
        CompleteDelegate = null;
        UpdateDelegate = null;
    }

    public virtual int GetCountToComplete()
    {
        return 1;
    }

    public virtual void SetCurrentCount(int value)
    {

    }

    public virtual int GetCurrentCount()
    {
        return _Complete ? 1 : 0;
    }

    protected void StartListening(GameEventType eventType)
    {
        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(eventType, OnEvent);
    }

    protected void StopListening(GameEventType eventType)
    {
        // Removal is skipped when the dispatcher instance is null.
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(eventType, OnEvent);
        }
    }

    protected virtual void OnEvent(GameEvent gameEvent)
    {

    }

    protected virtual void OnTrigger()
    {
        _Complete = true;
        CallDelegate();
        // Callbacks run before StopListening, so the completion handler fires while still
        // registered.
        StopListening();
    }

    protected void CallDelegate()
    {
        if (CompleteDelegate != null)
        {
            CompleteDelegate();
        }
    }

    protected void OnUpdate()
    {
        if (UpdateDelegate != null)
        {
            UpdateDelegate();
        }
    }

    public delegate void TriggerCompleteDelegate();
    public delegate void TriggerUpdateDelegate();
}
