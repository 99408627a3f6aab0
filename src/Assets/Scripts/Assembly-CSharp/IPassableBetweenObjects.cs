/*
 * Contract for handing something over to another MonoBehaviour, the successor.
 */
using UnityEngine;

public interface IPassableBetweenObjects
{
	void PassToSuccessor(MonoBehaviour successor);
}
