/// <summary>
/// The four facing directions of an animation, clockwise from up.
/// </summary>
public enum AnimationDirections
{
    Up,
    Right,
    Down,
    Left
}
