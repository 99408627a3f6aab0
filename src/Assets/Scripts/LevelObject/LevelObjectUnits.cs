/*
 * Keeps the units an object holds; the free slots are the serialized maximum minus the number of
 * units held.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelObjectUnits : MonoBehaviour
{
    [SerializeField] private int MaxUnits;

    private readonly List<GameObject> Units = new List<GameObject>();

    public int GetFreeSlotsCount()
    {
        return MaxUnits - Units.Count;
    }

    public void AddUnit(GameObject unit)
    {
        Units.Add(unit);
    }

    public void RemoveUnit(GameObject unit)
    {
        Units.Remove(unit);
    }
}
