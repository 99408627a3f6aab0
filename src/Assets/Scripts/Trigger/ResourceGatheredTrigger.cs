/*
 * Sums gathered amounts of one resource type and completes when the total reaches
 * NeededGatheredCount. On each event, the type is read from the Drop component found in
 * ResourcePrefab's children and compared with the gathered drop's type.
 */
using UnityEngine;

public class ResourceGatheredTrigger : Trigger
{
    public int NeededGatheredCount;

    public GameObject ResourcePrefab;

    int CurrentCount = 0;

    public override void StartListening(TriggerUpdateDelegate updateDelegate, TriggerCompleteDelegate completeDelegate)
    {
        base.StartListening(updateDelegate, completeDelegate);
        CurrentCount = 0;
        StartListening(GameEventType.ResourceGathered);
    }

    public override void StopListening()
    {
        base.StopListening();
        StopListening(GameEventType.ResourceGathered);
    }

    protected override void OnEvent(GameEvent gameEvent)
    {
        var res = gameEvent.Target as GatheredDrop;
        if (res != null)
        {
            var comp = ResourcePrefab.GetComponentInChildren<Drop>();
            if (comp != null && res.ResourceType == comp.ResourceType)
            {
                // Amounts grow by each drop's GatheredCount, not by the number of events. For
                // example, drops of 3 and 4 against a need of 5 reach 7 and complete on the second
                // event.
                CurrentCount += res.GatheredCount;
                OnUpdate();
            }
        }
        // This check runs on every event, including ignored ones, so a need of 0 completes on the
        // first ResourceGathered event.
        if (CurrentCount >= NeededGatheredCount)
        {
            OnTrigger();
        }
    }

    public override void SetCurrentCount(int value)
    {
        CurrentCount = value;
    }

    public override int GetCountToComplete()
    {
        return this.NeededGatheredCount;
    }

    public override int GetCurrentCount()
    {
        return this.CurrentCount;
    }
}
