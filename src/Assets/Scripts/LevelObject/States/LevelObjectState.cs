using System.Collections.Generic;
using UnityEngine;

public class LevelObjectState : MonoBehaviour
{
    [SerializeField] protected string _StateName;
    [SerializeField] protected List<ExtendedStateDescription> _NextStateDescriptions = new List<ExtendedStateDescription>();
    [SerializeField] protected float AnimationLength;

    public List<Task> Tasks = new List<Task>();

    protected LevelObject _LevelObject;

    public LevelObject LevelObject => _LevelObject;
    public string StateName => _StateName;

    public virtual void Awake()
    {
        _LevelObject = GetComponent<LevelObject>();
        foreach (Task task in Tasks)
        {
            task.SetOwner(_LevelObject);
        }
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    // A click on the object opens the menu of this state's tasks.
    public virtual void OnCollidersMouseDown()
    {
        if (Tasks.Count > 0)
        {
            Level.Instance.ContextMenu.ShowMenuForState(this);
        }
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

    // Goes to a state of this object, or replaces the object by the next prefab in the state it names;
    // either way the state hands over what the next one needs (PrepareNextPrefab).
    public void GotoNextState(int index = -1)
    {
        ExtendedStateDescription next = GetNextState(index);
        if (next == null)
        {
            return;
        }
        if (next.IsOwnState())
        {
            _LevelObject.CurrentStateName = next.GetStateName();
            PrepareNextPrefab(_LevelObject);
            return;
        }
        GameObject instance = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(next.GetLevelObject(), transform.parent);
        instance.transform.position = transform.position;
        LevelObject nextLevelObject = instance.GetComponent<LevelObject>();
        if (!string.IsNullOrEmpty(next.GetStateName()))
        {
            nextLevelObject.CurrentStateName = next.GetStateName();
        }
        PrepareForDestroyBeforeNextPrefab(nextLevelObject);
        PrepareNextPrefab(nextLevelObject);
        Destroy(gameObject);
    }

    protected virtual void PrepareNextPrefab(LevelObject nextLevelObject)
    {
    }

    protected virtual void PrepareForDestroyBeforeNextPrefab(LevelObject nextLevelObject)
    {
    }
}
