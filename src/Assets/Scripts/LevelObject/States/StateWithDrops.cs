/*
 * Base for states that use the drops component. Awake enables the component, and PrepareNextPrefab
 * disables it unless the replacing object's current state also has drops.
 */
using UnityEngine;

/// <summary>
/// Состояние обьекта с ресурсами.
/// </summary>
[RequireComponent(typeof(LevelObjectDrops))]
public class StateWithDrops : LevelObjectState
{        
    protected LevelObjectDrops Drops;

    public override void Awake()
    {
        base.Awake();
        Drops = GetComponent<LevelObjectDrops>();
        Drops.enabled = true;
    }

    protected override void PrepareNextPrefab(LevelObject nextLevelObject)
    {
        base.PrepareNextPrefab(nextLevelObject);
        if (!(nextLevelObject.CurrentState is StateWithDrops))
        {
            Drops.enabled = false;
        }
    }
}
