// The profile's GameMode: 0 casual (gold for beating the level's time), 1 relax, -1 not chosen yet.
// Both names are the casual mode: Level scores the time race in Campaign, Tutorial's casual-only hints show in Arcade.
public static class GameMode
{
    /// <summary>
    /// Both constants are 0, so a check against either matches the same profiles.
    /// </summary>
    public const int Campaign = 0;
    public const int Arcade = 0;
}
