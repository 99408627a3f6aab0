/*
 * A serializable road waypoint where a worker stands. It stores the direction the worker faces,
 * plus runtime occupied and blocked flags that are not serialized. Each constructor sets
 * SpeedModifier to 1.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WorkingPoint : WaypointParameters
{
    // Направление рабочего на точке.
    public AnimationDirections WorkerDirection;
    // Занята ли.
    [System.NonSerialized]
    public bool Occupied;

    // Заблокирована ли мешающим обьектом?
    [System.NonSerialized]
    public bool Blocked;

    public WorkingPoint()
    {
        SpeedModifier = 1;
    }

    /// <summary>
    /// Copies the restriction list into a new list, so changing the copy's list leaves the source's
    /// list as it was.
    /// </summary>
    public WorkingPoint(WorkingPoint workingPoint)
    {
        Position = workingPoint.Position;
        SpeedModifier = 1;
        Occupied = workingPoint.Occupied;
        Blocked = workingPoint.Blocked;
        WorkerDirection = workingPoint.WorkerDirection;
        RestrictToSpecificObjectsStates = new List<PossibleStatesDescription>(workingPoint.RestrictToSpecificObjectsStates);
    }

    /// <summary>
    /// WorkerDirection and the restriction list are left as the base type gives them.
    /// </summary>
    public WorkingPoint (Vector3 position, float speedModifier, bool occupied, bool blocked)
    {
        Position = position;
        SpeedModifier = 1;
        Occupied = occupied;
        Blocked = blocked;
    }
}
