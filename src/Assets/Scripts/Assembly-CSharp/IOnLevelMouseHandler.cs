/// <summary>
/// Hover enter and leave callbacks, plus an integer order each implementer reports.
/// </summary>
public interface IOnLevelMouseHandler
{
	int GetOrder();

	void MouseOver();

	void MouseOut();
}
