/*
 * Completes when the context menu is shown for the configured level object, sending an update and
 * then completion. Base OnTrigger then calls the overridden StopListening, which also drops the
 * event subscription.
 */
using UnityEngine;

public class MenuShowTrigger : Trigger
{
    [SerializeField]
    LevelObject Target;

    public override void StartListening(TriggerUpdateDelegate updateDelegate, TriggerCompleteDelegate completeDelegate)
    {
        base.StartListening(updateDelegate, completeDelegate);
        StartListening(GameEventType.ContextMenuShowed);
    }

    public override void StopListening()
    {
        base.StopListening();
        StopListening(GameEventType.ContextMenuShowed);
    }

    protected override void OnEvent(GameEvent gameEvent)
    {
        if (Target == (gameEvent.Target as LevelObject))
        {
            OnUpdate();
            OnTrigger();
        }
    }
}
