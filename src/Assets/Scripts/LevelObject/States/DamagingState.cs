// A state that damages another object; while it does, that object's tasks are not available.
public class DamagingState : LevelObjectState
{
    public LevelObject Target { get; private set; }

    public void SetTarget(LevelObject target)
    {
        Target = target;
        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.DamagingStateChange, this));
    }

    public override void OnDisable()
    {
        base.OnDisable();
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.DamagingStateChange, this));
        }
    }
}
