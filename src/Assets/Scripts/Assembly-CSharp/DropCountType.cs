/// <summary>
/// Kinds of drop count; LevelObjectDrops reports only FiniteAtAll drops to the level.
/// </summary>
public enum DropCountType
{
    FiniteAtAll,
    FiniteOnLevel,
    PercentOfProduction
}
