// A state that damages another object; while it is current, that object's tasks are not available.
public class DamagingState : LevelObjectState
{
    public LevelObject Target { get; private set; }

    public void SetTarget(LevelObject target)
    {
        Target = target;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.DamagingStateChange, this));
    }

    public override void OnDisable()
    {
        base.OnDisable();
        if (Level.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.DamagingStateChange, this));
        }
    }
}
