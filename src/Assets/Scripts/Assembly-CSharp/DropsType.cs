/// <summary>
/// Three ways a list of drops is handed out.
/// </summary>
public enum DropsType
{
    All,
    OneFromList,
    Consistently
}
