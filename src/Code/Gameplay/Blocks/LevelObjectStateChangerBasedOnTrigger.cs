/*
 * On trigger completion, advances the current state of the LevelObject on the same GameObject by
 * calling GotoNextState(-1).
 */
using UnityEngine;

public class LevelObjectStateChangerBasedOnTrigger : TriggeredBehaviour
{
    private LevelObject _levelObject;

    public override void Awake()
    {
        base.Awake();
        _levelObject = GetComponent<LevelObject>();
    }

    protected override void TriggersComplete()
    {
        base.TriggersComplete();

        // Completion changes nothing when no triggers are configured.
        if (Triggers == null || Triggers.Count == 0)
        {
            return;
        }

        // A missing LevelObject or current state is skipped.
        if(_levelObject != null && _levelObject.CurrentState != null)
        {
            _levelObject.CurrentState.GotoNextState(-1);
        }
    }
}
