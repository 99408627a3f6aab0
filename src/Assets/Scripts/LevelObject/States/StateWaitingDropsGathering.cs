/*
 * Waits until the drops component reports all drops gathered, then moves to the next state. The
 * subscription lives only while enabled, and the handler checks enabled as well.
 */
using UnityEngine;

/// <summary>
/// Состояние ожидания обьектом генерации.
/// </summary>
[RequireComponent(typeof(LevelObjectDrops))]
public class StateWaitingDropsGathering : StateWithDrops 
{
    public override void OnEnable()
    {
        base.OnEnable();
        Drops.OnAllDropsGathered += AllDropsGathered;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        Drops.OnAllDropsGathered -= AllDropsGathered;
    }


    public void AllDropsGathered()
    {
        if (enabled)
        {
            GotoNextState();
        }
    }

}
