/// <summary>
/// Takes an updated integer count through its single method.
/// </summary>
public interface IResourceIndicator
{
	void UpdateCount(int value);
}
