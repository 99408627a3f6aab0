/// <summary>
/// Cache priority levels: Immidiate is 0, ASAP is 1, Slowly is 2.
/// </summary>
public enum PrefabsCachePriority
{
	Immidiate,
	ASAP,
	Slowly
}
