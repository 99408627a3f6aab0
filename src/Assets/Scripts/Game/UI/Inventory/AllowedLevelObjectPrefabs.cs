using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of prefabs which are possible for this level
/// </summary>
[CreateAssetMenu(menuName = "TimeManager/Allowed Level Object Prefabs", fileName = "AllowedLevelObjectPrefabs")]
public class AllowedLevelObjectPrefabs : ScriptableObject 
{
	[SerializeField]
	private List<GameObject> _AllowedPrefabs;

	public bool IsPrefabAllowed(GameObject buildingPrefab)
	{
		foreach (GameObject _AllowedPrefab in _AllowedPrefabs)
		{
			if (_AllowedPrefab == buildingPrefab)
			{
				return true;
			}
		}

		return false;
	}
}
