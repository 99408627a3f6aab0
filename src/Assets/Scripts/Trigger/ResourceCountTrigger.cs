/*
 * Fires a trigger once the level's count of one resource prefab reaches NeededTotalCount. Every
 * ResourceValueChanged event re-checks the count and reports progress through OnUpdate. The
 * completion flag is cleared whenever the count falls back below the target, so the trigger can
 * complete again later.
 */
using UnityEngine;

public class ResourceCountTrigger : Trigger
{
    public int NeededTotalCount;

    public GameObject ResourcePrefab;
    public override void StartListening(TriggerUpdateDelegate updateDelegate, TriggerCompleteDelegate completeDelegate)
    {
        base.StartListening(updateDelegate, completeDelegate);
        StartListening(GameEventType.ResourceValueChanged);
    }

    public override void StopListening()
    {
        base.StopListening();
        StopListening(GameEventType.ResourceValueChanged);
    }

    protected override void OnEvent(GameEvent gameEvent)
    {
        // This re-arms the trigger on a drop: with NeededTotalCount 10, going from 10 to 9 clears
        // _Complete, and returning to 10 fires it again.
        if (Level.Instance.GetResourceCount(ResourcePrefab) < NeededTotalCount)
        {
            _Complete = false;
        }
        OnUpdate();
        if (Level.Instance.GetResourceCount(ResourcePrefab) >= NeededTotalCount && !_Complete)
        {
            OnTrigger();
        }
    }

    public override int GetCountToComplete()
    {
        return NeededTotalCount;
    }

    public override int GetCurrentCount()
    {
        return Level.Instance.GetResourceCount(ResourcePrefab);
    }

    protected override void OnTrigger()
    {
        _Complete = true;
        CallDelegate();
    }
}
