using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelObject : MonoBehaviour
{
    [SerializeField] private string _LevelObjectType;
    [SerializeField] private int _LevelObjectGrade;
    [SerializeField] private Animator _LevelObjectAnimator;
    [SerializeField] private List<Behaviour> _FadeEffects;

    public string LevelObjectType => _LevelObjectType;
    public int LevelObjectGrade => _LevelObjectGrade;
    public Animator LevelObjectAnimator => _LevelObjectAnimator;
    public List<Behaviour> FadeEffects => _FadeEffects;

    public bool Hidden { get; set; }
    public LevelObjectState CurrentState { get; private set; }
    public string CurrentStateName { get; set; }
    public Type CurrentStateType { get; set; }

    public bool HasState(string stateName)
    {
        return GetStateComponentByName(stateName) != null;
    }

    public LevelObjectState GetStateComponentByName(string stateName)
    {
        foreach (LevelObjectState state in GetComponents<LevelObjectState>())
        {
            if (state.StateName == stateName)
            {
                return state;
            }
        }
        return null;
    }

    public T GetStateComponentByType<T>() where T : LevelObjectState
    {
        return GetComponent<T>();
    }

    public void RemoveState(LevelObjectState state)
    {
    }

    public bool IsPathBlocked()
    {
        return false;
    }

    public void UpdatePathBlocked()
    {
    }

    public List<DropToProduce> GetProducigDrops()
    {
        return null;
    }

    public List<DropToProduce> GetTaskDrops(Task task)
    {
        return new List<DropToProduce>();
    }

    public WorkingPoint GetNearestWorkingPoint(LevelObject worker, string workerState)
    {
        return null;
    }

    public WorkingPoint GetNearestWorkingPointForOccupying(LevelObject worker, string workerState)
    {
        return null;
    }

    public WorkingPoint GetWorkingPointInWorldSpace(int index)
    {
        return null;
    }

    public void InheritWorkingPoints(LevelObject other)
    {
    }

    public void FreeWorkingPoints()
    {
    }

    public void ShowTaskMark(bool show)
    {
    }

    public void ShowDust(float time)
    {
    }

    public void HideDust()
    {
    }
}
