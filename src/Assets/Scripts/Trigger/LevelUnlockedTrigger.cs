/*
 * Completes once the dispatcher reports the configured storyline level as unlocked, sending one
 * progress update just before completion. StopListening, which base OnTrigger also calls, removes
 * the event subscription.
 */
using UnityEngine;

public class LevelUnlockedTrigger : Trigger
{
    [SerializeField]
    StorylineLevel _TargetLevel;

    public StorylineLevel TargetLevel
    {
        get
        {
            return this._TargetLevel;
        }
    }

    public override void StartListening(TriggerUpdateDelegate updateDelegate, TriggerCompleteDelegate completeDelegate)
    {
        base.StartListening(updateDelegate, completeDelegate);
        StartListening(GameEventType.LevelUnlocked);
    }

    public override void StopListening()
    {
        base.StopListening();
        StopListening(GameEventType.LevelUnlocked);
    }

    protected override void OnEvent(GameEvent gameEvent)
    {
        // The cast to object makes this a reference comparison with the event target, bypassing
        // any overloaded equality.
        if ((object)_TargetLevel == gameEvent.Target)
        {
            OnUpdate();
            OnTrigger();
        }
    }
}
