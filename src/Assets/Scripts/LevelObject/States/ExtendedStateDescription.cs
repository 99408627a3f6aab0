using System;
using UnityEngine;

// A next state of this object, or of the prefab that replaces it.
[Serializable]
public class ExtendedStateDescription : BaseStateDescription
{
    [SerializeField] private GameObject LevelObjectPrefab;

    public bool IsOwnState()
    {
        return LevelObjectPrefab == null;
    }

    public GameObject GetLevelObject()
    {
        return LevelObjectPrefab;
    }
}
