/*
 * Waits for a level object of the same type as Target to spawn, then completes three seconds
 * later. The delay runs as a coroutine on Level.Instance, because a ScriptableObject has no
 * StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public class ObjectSpawnTrigger : Trigger
{
    [SerializeField]
    LevelObject Target;

    /// <summary>
    /// Non-null while a delay is pending; spawns that arrive during the wait are ignored, so only
    /// one countdown runs.
    /// </summary>
    Coroutine _delayProcess;

    public override void StartListening(TriggerUpdateDelegate updateDelegate, TriggerCompleteDelegate completeDelegate)
    {
        base.StartListening(updateDelegate, completeDelegate);
        StartListening(GameEventType.LevelObjectSpawned);
    }

    public override void StopListening()
    {
        base.StopListening();
        StopListening(GameEventType.LevelObjectSpawned);
        // Stopping early cancels a pending countdown, so no completion fires after unsubscribing.
        if (_delayProcess != null)
        {
            Level.Instance.StopCoroutine(_delayProcess);
            _delayProcess = null;
        }
    }

    protected override void OnEvent(GameEvent gameEvent)
    {
        if (gameEvent.Target != null && Target.LevelObjectType == (gameEvent.Target as LevelObject).LevelObjectType && _delayProcess == null)
        {
            _delayProcess = Level.Instance.StartCoroutine(Counter());
        }
    }

    IEnumerator Counter()
    {
        yield return new WaitForSeconds(3);
        OnUpdate();
        OnTrigger();
    }
}
