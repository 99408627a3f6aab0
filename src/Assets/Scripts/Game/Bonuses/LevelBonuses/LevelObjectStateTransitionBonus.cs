/*
 * Moves level objects into configured target states while the bonus is active. Each
 * PossibleStatesTransitionDescription picks the objects it affects, and CheckObject applies the
 * first matching one. It does so only if more objects of that type are eligible than the
 * description's MinimumNotAffectedCount. With no wait time, EnableBonus sweeps every level object
 * at once. With a wait time, a coroutine sets ReadyToTransit after the delay, and the next
 * LevelObjectStateChanged event allows one transition, which restarts the wait. TransitObject is
 * the virtual hook through which every transition is applied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/Object Transition Bonus", fileName = "ObjectTransitionBonus")]
public class LevelObjectStateTransitionBonus : LevelBonus
{
    /// <summary>
    /// When true, objects whose path is blocked can still be transitioned and also count as
    /// eligible.
    /// </summary>
    [SerializeField]
    private bool _allowBlocked;
    /// <summary>
    /// Zero or less means no pacing. A negative value also forces every affected object into its
    /// target state when the bonus is disabled.
    /// </summary>
    [SerializeField]
    private float TimeToWaitBetweenTransitions;
    [SerializeField]
    private List<PossibleStatesTransitionDescription> PossibleTransitions;

    private Coroutine TransitionCoroutine;
    private bool ReadyToTransit;

    /// <summary>
    /// Buffers passed by ref to the Level queries and reused across calls instead of allocating a
    /// new set each time.
    /// </summary>
    private HashSet<LevelObject> _levelObjects;
    private HashSet<LevelObject> _objectsOfType;


    public override void EnableBonus()
    {
        base.EnableBonus();

        if (_levelObjects == null)
        {
            _levelObjects = new HashSet<LevelObject>();
        }

        // Caching of the descriptions is deferred to the end of the current frame.
        Level.Instance.StartCoroutine(CheckNextStatePrefabForCache());

        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelObjectStateChanged, OnLevelObjectStateChanged);

        if (TimeToWaitBetweenTransitions <= float.Epsilon)
        {
            Level.Instance.GetLevelObjects(ref _levelObjects);
            // Iterates a copy, so a refill of _levelObjects during a transition cannot break the
            // loop.
            HashSet<LevelObject> levelObjects = new HashSet<LevelObject>(_levelObjects);
            foreach (LevelObject levelObject in levelObjects)
            {
                CheckObject(levelObject);
            }
        }
        else
        {
            // Delayed mode makes no transition at enable. The first one waits for the delay and
            // then for a state-change event.
            ReadyToTransit = false;
            StartCoroutine();
        }

    }

    public override void DisableBonus()
    {
        if (IsActive())
        {
            if (_levelObjects == null)
            {
                _levelObjects = new HashSet<LevelObject>();
            }
            // Negative wait time: each affected object is set to the target state of the first
            // description that affects it.
            if (TimeToWaitBetweenTransitions < 0)
            {
                Level.Instance.GetLevelObjects(ref _levelObjects);
                foreach (LevelObject lo in _levelObjects)
                {
                    foreach (PossibleStatesTransitionDescription transitionDescription in PossibleTransitions)
                    {
                        if (transitionDescription.IsLevelObjectAffected(lo))
                        {
                            lo.CurrentStateName = transitionDescription.TargetState;
                            break;
                        }
                    }
                }
            }
            else
            {
                if (TransitionCoroutine != null && Level.Instance != null)
                {
                    Level.Instance.StopCoroutine(TransitionCoroutine); 
                }
            }

            if (SceneSingleton<GameEventDispatcher>.Instance != null)
            {
                SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelObjectStateChanged, OnLevelObjectStateChanged); 
            }
        }
        base.DisableBonus();
    }

    /// <summary>
    /// True as soon as any level object is affected by any description. One matching object among
    /// fifty is enough.
    /// </summary>
    public override bool ActiveInPanel()
    {
        if (_levelObjects == null)
        {
            _levelObjects = new HashSet<LevelObject>();
        }
        Level.Instance.GetLevelObjects(ref _levelObjects);
        foreach (LevelObject lo in _levelObjects)
        {
            foreach (PossibleStatesTransitionDescription transitionDescription in PossibleTransitions)
            {
                if (transitionDescription.IsLevelObjectAffected(lo))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private IEnumerator CheckNextStatePrefabForCache()
    {
        yield return new WaitForEndOfFrame();
        foreach (PossibleStatesTransitionDescription transitionDescription in PossibleTransitions)
        {
            transitionDescription.CheckForCache(); 
        }
    }

    protected virtual void OnLevelObjectStateChanged(GameEvent gameEvent)
    {
        CheckObject(gameEvent.Target as LevelObject);
    }

    protected void CheckObject(LevelObject targetLevelObject)
    {
        // The changed object must be unblocked (or blocked objects allowed), and either the wait
        // must have elapsed or pacing must be off.
        if (!targetLevelObject.IsPathBlocked() || _allowBlocked)
        {
            if (ReadyToTransit || TimeToWaitBetweenTransitions <= float.Epsilon)
            {
                if (_objectsOfType == null)
                {
                    _objectsOfType = new HashSet<LevelObject>();
                }
                foreach (PossibleStatesTransitionDescription transitionDescription in PossibleTransitions)
                {
                    if (transitionDescription.IsLevelObjectAffected(targetLevelObject))
                    {
                        Level.Instance.GetLevelObjectsOfType(transitionDescription.GetAffectedObjectType(), ref _objectsOfType);
                        // Counts the eligible objects of the affected type. Example: with
                        // MinimumNotAffectedCount 2, three eligible objects let the target
                        // transition. With two eligible objects it does not, yet the wait still
                        // restarts.
                        int eligibleCount = 0;
                        foreach (LevelObject lo in _objectsOfType)
                        {
                            if (!lo.IsPathBlocked() || _allowBlocked)
                            {
                                eligibleCount++;
                            }
                        }
                        if (eligibleCount > transitionDescription.MinimumNotAffectedCount)
                        {
                            if (transitionDescription.IsLevelObjectAffected(targetLevelObject))
                            {
                                TransitObject(targetLevelObject, transitionDescription.TargetState);
                                ReadyToTransit = false;
                                StartCoroutine();
                            }
                        }
                        else
                        {
                            ReadyToTransit = false;
                            StartCoroutine();
                        }
                        // Only the first description that affects the object is considered.
                        break;
                    }
                }
            }
        }
    }

    protected virtual void TransitObject(LevelObject targetLevelObject, string stateName)
    {
        targetLevelObject.CurrentStateName = stateName;
    }

    private void StartCoroutine()
    {
        // With a zero or negative wait no coroutine starts, and CheckObject relies on the epsilon
        // test instead of ReadyToTransit.
        if (TimeToWaitBetweenTransitions > 0f)
        {
            TransitionCoroutine = Level.Instance.StartCoroutine(PerformTransition());
        }
    }

    private IEnumerator PerformTransition()
    {
        yield return new WaitForSeconds(TimeToWaitBetweenTransitions);
        ReadyToTransit = true;
    }
}
