/*
 * Counts level objects that enter the states described by PossibleStatesDescription, or leave them
 * when OnExitFromStates is set, and completes once the count reaches NeededCount. StartListening
 * resets the count and both lists, then subscribes to state-change events, and also to destruction
 * events when CheckDestroy is set. OnEvent filters each changed object by type, grade or identity
 * before counting it. OnObjectDestroy takes back a counted object's contribution and clears
 * completion. The OnTrigger override does not stop listening, so the count keeps tracking after
 * completion.
 */
#pragma warning disable 0649

using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class LevelObjectStateTrigger : Trigger
{
    public PossibleStatesDescription PossibleStatesDescription;
    public LevelObjectStateTriggerType LevelObjectStateType = LevelObjectStateTriggerType.AnyObjectOfSameType;

    public bool OnExitFromStates = false;

    public int NeededCount;

    [SerializeField]
    bool CheckDestroy;

    int CurrentCount = 0;
    /// <summary>
    /// Objects seen entering a watched state in exit mode; only objects in this list can later
    /// count when they leave that state.
    /// </summary>
    List<LevelObject> ObjectsWaitingForStateExiting;

    /// <summary>
    /// Objects already counted, so a destroy event lowers the count only for objects that
    /// contributed to it.
    /// </summary>
    List<LevelObject> TriggeredObjects;
    
    public enum LevelObjectStateTriggerType
    {
        AnyObjectOfSameType,
        AnyObjectOfSameTypeAndGrade,
        SpecificObject,
        AnyObjectOfSameGrade,
        Any
    }

    public override void StartListening(TriggerUpdateDelegate updateDelegate, TriggerCompleteDelegate completeDelegate)
    {
        CurrentCount = 0;
        base.StartListening(updateDelegate, completeDelegate);
        ObjectsWaitingForStateExiting = new List<LevelObject>();
        TriggeredObjects = new List<LevelObject>();
        StartListening(GameEventType.LevelObjectStateChanged);
        if (CheckDestroy)
        {
            SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelObjectDestroyed, OnObjectDestroy);
        }
    }

    /// <summary>
    /// Dispatcher listeners are removed here, on Unity destruction, because this class does not
    /// override StopListening().
    /// </summary>
    void OnDestroy()
    {
        StopListening(GameEventType.LevelObjectStateChanged);
        if (CheckDestroy && SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelObjectDestroyed, OnObjectDestroy);
        }
    }

    protected override void OnEvent(GameEvent gameEvent)
    {
        var go = gameEvent.Target as LevelObject;
        if (go != null)
        {
            // Type gate: the object must share the described object's type, except in
            // AnyObjectOfSameGrade and Any modes, which skip this check.
            if (PossibleStatesDescription.LevelObject.LevelObjectType == go.LevelObjectType || LevelObjectStateType == LevelObjectStateTriggerType.AnyObjectOfSameGrade || LevelObjectStateType == LevelObjectStateTriggerType.Any) //Is this LevelObject type?
            {
                // Since && binds tighter than ||, this reads as (entry mode and matching state) or
                // (exit mode and no longer affected and previously waiting). In entry mode,
                // same-grade and Any also accept an object whose state matches.
                if (!OnExitFromStates && (PossibleStatesDescription.IsLevelObjectAffected(go) || (LevelObjectStateType == LevelObjectStateTriggerType.AnyObjectOfSameGrade && PossibleStatesDescription.IsLevelObjectHasSameState(go)) || (LevelObjectStateType == LevelObjectStateTriggerType.Any && PossibleStatesDescription.IsLevelObjectHasSameState(go))) || OnExitFromStates
                    && !PossibleStatesDescription.IsLevelObjectAffected(go) && ObjectsWaitingForStateExiting.Contains(go)) //Does it had proper state?
                {
                    if (ObjectsWaitingForStateExiting.Contains(go))
                    {
                        ObjectsWaitingForStateExiting.Remove(go);
                    }
                    //Trigger
                    bool triggerCheck = true;

                    // The grade and identity filters run after the waiting entry is removed, so a
                    // filtered object that leaves a state drops off the waiting list without being
                    // counted.
                    if (LevelObjectStateType == LevelObjectStateTriggerType.AnyObjectOfSameTypeAndGrade || LevelObjectStateType == LevelObjectStateTriggerType.AnyObjectOfSameGrade)
                    {
                        if (PossibleStatesDescription.LevelObject.LevelObjectGrade != go.LevelObjectGrade)
                        {
                            triggerCheck = false;
                        }
                    }
                    if (LevelObjectStateType == LevelObjectStateTriggerType.SpecificObject)
                    {
                        if (go != PossibleStatesDescription.LevelObject)
                        {
                            triggerCheck = false;
                        }
                    }

                    if (triggerCheck)
                    {
                        // An object that qualifies again is added and counted again.
                        TriggeredObjects.Add(go);
                        CurrentCount++;
                        OnUpdate();
                    }
                }
                else if (OnExitFromStates && PossibleStatesDescription.IsLevelObjectAffected(go, go.CurrentStateName, true)) //Wait until levelobject exit from this state
                {
                    ObjectsWaitingForStateExiting.Add(go);
                }
            }
        }

        // This check runs on every event, including ignored ones. Once reached, it calls OnTrigger
        // again on each later event. For example, with NeededCount 2 and two counted objects, any
        // further state change fires the completion callback again.
        if (CurrentCount >= NeededCount)
        {
            OnTrigger();
        }
    }

    /// <summary>
    /// Removing a counted object lowers the count and marks the trigger incomplete: a count of 3 of
    /// 3 drops to 2, and Complete stays false until another object qualifies.
    /// </summary>
    void OnObjectDestroy(GameEvent gameEvent)
    {
        var go = gameEvent.Target as LevelObject;
        if (TriggeredObjects.Contains(go))
        {
            TriggeredObjects.Remove(go);
            CurrentCount--;
            if (_Complete)
            {
                _Complete = false;
            }
            OnUpdate();
        }
    }

    public override void SetCurrentCount(int value)
    {
        CurrentCount = value;
    }

    /// <summary>
    /// Unlike the base OnTrigger, this override skips StopListening, so the callbacks stay
    /// registered after completion.
    /// </summary>
    protected override void OnTrigger()
    {
        _Complete = true;
        CallDelegate();
    }

    public override int GetCountToComplete()
    {
        return this.NeededCount;
    }

    public override int GetCurrentCount()
    {
        return this.CurrentCount;
    }
}
