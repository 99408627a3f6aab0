using System.Collections.Generic;
using UnityEngine;

public class LevelObjectState : MonoBehaviour
{
    [SerializeField] protected string _StateName;
    [SerializeField] protected List<ExtendedStateDescription> _NextStateDescriptions;
    [SerializeField] protected float AnimationLength;

    public List<Task> Tasks;

    protected LevelObject _LevelObject;

    public LevelObject LevelObject => _LevelObject;
    public string StateName => _StateName;

    public virtual void Awake()
    {
        _LevelObject = GetComponent<LevelObject>();
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    public virtual void OnCollidersMouseDown()
    {
    }

    // index -1: the first description.
    public virtual ExtendedStateDescription GetNextState(int index = -1)
    {
        if (index < 0)
        {
            index = 0;
        }
        return index < _NextStateDescriptions.Count ? _NextStateDescriptions[index] : null;
    }

    public void GotoNextState(int index = -1)
    {
    }

    protected virtual void PrepareNextPrefab(LevelObject nextLevelObject)
    {
    }

    protected virtual void PrepareForDestroyBeforeNextPrefab(LevelObject nextLevelObject)
    {
    }
}
