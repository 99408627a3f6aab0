/*
 * On activation moves to the next state, returns this game object to the prefab cache and
 * dispatches LevelObjectReleased for its level object.
 */
using UnityEngine;

public class StateReleasingObject : LevelObjectState 
{
    public override void OnEnable()
    {
        GotoNextState();
        SceneSingleton<PrefabsCache>.Instance.FreeCachedInstance(gameObject);
        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelObjectReleased, _LevelObject));
    }
}
