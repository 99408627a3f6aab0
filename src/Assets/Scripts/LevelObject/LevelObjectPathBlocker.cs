using UnityEngine;

// Blocks the road at the waypoint nearest to it while it is enabled.
public class LevelObjectPathBlocker : MonoBehaviour
{
    public void OnEnable()
    {
        Level.Instance.Road.AddPathblocker(this, new WaypointParameters(transform.position, 1));
        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.PathblockerAdded, this));
    }

    public void OnDisable()
    {
        if (Level.Instance != null)
        {
            Level.Instance.Road.RemovePathblocker(this);
            SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.PathblockerRemoved, this));
        }
    }
}
