/*
 * Serializable descriptions that match level objects by type and current state name. The base
 * class lazily resolves its reference object from an assigned GameObject and tests whether another
 * object has the same type and one of the listed states. The transition subclass adds a target
 * state and a minimum count. It can be copied onto a concrete level object and can preload the
 * prefab its target state leads to.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class PossibleStatesDescription
{
    protected LevelObject _LevelObject
;
    [SerializeField]
    protected GameObject _TargetGameObject;
    [SerializeField]
    protected List<string> PossibleStates;
    /// <summary>
    /// The derived copy constructor implicitly chains to this parameterless constructor.
    /// </summary>
    public PossibleStatesDescription()
    {

    }
    public string GetAffectedObjectType()
    {
        return this.LevelObject == null ? string.Empty : this.LevelObject.LevelObjectType;
    }
    /// <summary>
    /// Matches when the object's type equals the reference object's type, or when onlyGrade skips
    /// that check, and the state is listed. A null targetState means the object's current state.
    /// </summary>
    public bool IsLevelObjectAffected(LevelObject levelObject, string targetState = null, bool onlyGrade = false)
    {
        if (targetState == null)
        {
            targetState = levelObject.CurrentStateName;
        }
        return (levelObject.LevelObjectType == this.LevelObject.LevelObjectType || onlyGrade) && PossibleStates.Contains(targetState);
    }
    public bool IsLevelObjectHasSameState(LevelObject levelObject, string targetState = null)
    {
        if (targetState == null)
        {
            targetState = levelObject.CurrentStateName;
        }
        return PossibleStates.Contains(targetState);
    }
    /// <summary>
    /// Resolves the LevelObject component from _TargetGameObject on first read and caches it. A
    /// value already set, as by the copy constructor, is kept.
    /// </summary>
    public LevelObject LevelObject
    {
        get
        {
            if (_LevelObject == null && _TargetGameObject != null)
            {
                _LevelObject = _TargetGameObject.GetComponent<LevelObject>();
            }
            return _LevelObject;
        }
    }
}

[Serializable]
public class PossibleStatesTransitionDescription : PossibleStatesDescription
{
    [SerializeField]
    private string _TargetState;
    [SerializeField]
    private float _MinimumNotAffectedCount;
    /// <summary>
    /// Binds the copy to targetLevelObject and gives it its own PossibleStates list, so later edits
    /// do not touch the original.
    /// </summary>
    public PossibleStatesTransitionDescription(PossibleStatesTransitionDescription original, LevelObject targetLevelObject)
    {
        _TargetState = original.TargetState;
        _MinimumNotAffectedCount = original.MinimumNotAffectedCount;
        _LevelObject = targetLevelObject;
        PossibleStates = new List<string>(original.PossibleStates); 
    }
    /// <summary>
    /// Состояние, куда должен перейти уровневый объект.
    /// </summary>
    public string TargetState 
    {
        get
        {
            return _TargetState;
        }
    }
    /// <summary>
    /// Минимальное количество объектов, которые каким-либо образом не являются задействованными для данного перехода.
    /// </summary>
    public float MinimumNotAffectedCount 
    {
        get
        {
            return _MinimumNotAffectedCount;
        }
    }
    /// <summary>
    /// Finds the first state component named TargetState. If that state's next state exists and is
    /// not its own state, the prefab cache is asked to preload the next object.
    /// </summary>
    public void CheckForCache()
    {
        var states = new List<LevelObjectState>(LevelObject.GetComponents<LevelObjectState>());

        foreach (var state in states)
        {
            if (state.StateName == TargetState)
            {
                var nextState = state.GetNextState();
                if (nextState != null && !nextState.IsOwnState())
                {
                    SceneSingleton<PrefabsCache>.Instance.CheckPrefabForCache(nextState.GetLevelObject(), PrefabsCachePriority.Slowly);
                }
                break;
            }
        }
    }
}
