public class DamagingState : LevelObjectState
{
    public LevelObject Target { get; private set; }

    public void SetTarget(LevelObject target)
    {
        Target = target;
    }
}
