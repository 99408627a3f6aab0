/*
 * Holds a graph of waypoints linked through their Neighbors lists and answers reachability,
 * distance and path queries over it. Positions are snapped to waypoints by GetNearestWaypoint,
 * optionally only within NearestPointDistance. The distance and path methods all go through
 * GetDistanceAndFillPath, a Dijkstra search that skips waypoints carrying path blockers unless
 * told to ignore them. Other objects register blockers per waypoint and remove them by reference.
 * The search buffers and the blocker dictionary are created in Awake, so Awake must run before any
 * query or blocker call.
 */
using System.Collections.Generic;
using UnityEngine;

public class Road : MonoBehaviour
{
    /// <summary>
    /// Snap radius: GetNearestWaypoint with onlyNearestWaypoint accepts only waypoints this close,
    /// and GetDistance treats points this close as zero apart.
    /// </summary>
    public const float NearestPointDistance = 0.6f;

    [SerializeField] private Waypoint StartPoint;
    [SerializeField] private GameObject WaypointContainer;

    private List<Waypoint> _AllWaypoints;

    /// <summary>
    /// Blockers per waypoint; a waypoint counts as blocked while its list is non-empty, and emptied
    /// lists stay in the dictionary.
    /// </summary>
    private Dictionary<Waypoint, List<LevelObjectPathBlocker>> Pathblockers;

    // Data buffers
    // == Dijkstra algorithm ==
    private Dictionary<Waypoint, float> _dijkstraDistances;
    private HashSet<Waypoint> _dijkstraVisitedPoints;
    private Dictionary<Waypoint, Waypoint> _dijkstraPointOrigin;

    public List<Waypoint> AllWaypoints
    {
        get
        {
            // Built once on first access by a breadth-first walk from StartPoint over Neighbors,
            // then cached, so later link changes are not picked up.
            if (_AllWaypoints == null)
            {
                _AllWaypoints = new List<Waypoint>();

                HashSet<Waypoint> visited = new HashSet<Waypoint>();
                Queue<Waypoint> queue = new Queue<Waypoint>();
                Waypoint active = StartPoint;

                while (active != null)
                {
                    visited.Add(active);
                    foreach (Waypoint neighbor in active.Neighbors)
                    {
                        if (!visited.Contains(neighbor) && !queue.Contains(neighbor))
                        {
                            queue.Enqueue(neighbor);
                        }

                        // A waypoint is listed only as a neighbour of a visited waypoint, so
                        // StartPoint itself appears only if some reachable waypoint links back to
                        // it.
                        if (!_AllWaypoints.Contains(neighbor))
                        {
                            _AllWaypoints.Add(neighbor);
                        }
                    }
                    if (queue.Count == 0)
                    {
                        active = null;
                    }
                    else
                    {
                        active = queue.Dequeue();
                    }
                }
            }

            return _AllWaypoints;
        }
    }

    public void Awake()
    {
        _dijkstraDistances = new Dictionary<Waypoint, float>();
        _dijkstraVisitedPoints = new HashSet<Waypoint>();
        _dijkstraPointOrigin = new Dictionary<Waypoint, Waypoint>();
        Pathblockers = new Dictionary<Waypoint, List<LevelObjectPathBlocker>>();
    }

    #region Road API

    public Vector3 GetStartPointPosition()
    {
        return StartPoint.GetParameters().Position;
    }

    public void AddPathblocker(LevelObjectPathBlocker pathBlocker, Waypoint waypoint)
    {
        if (!Pathblockers.ContainsKey(waypoint))
        {
            Pathblockers.Add(waypoint, new List<LevelObjectPathBlocker>());
        }

        Pathblockers[waypoint].Add(pathBlocker);
    }

    public void AddPathblocker(LevelObjectPathBlocker pathBlocker, WaypointParameters point)
    {
        // Uses the snap radius; a point farther than NearestPointDistance from every waypoint adds
        // no blocker.
        Waypoint waypoint = GetNearestWaypoint(point, true);
        if (waypoint != null)
        {
            AddPathblocker(pathBlocker, waypoint);
        }
    }

    public void RemovePathblocker(LevelObjectPathBlocker pathBlocker)
    {
        // Removes one occurrence from each waypoint's list; the lists are kept even when they
        // become empty.
        foreach (List<LevelObjectPathBlocker> waypointPathblockers in Pathblockers.Values)
        {
            if (waypointPathblockers.Contains(pathBlocker))
            {
                waypointPathblockers.Remove(pathBlocker);
            }
        }
    }

    private bool IsWaypointBlocked(Waypoint waypoint)
    {
        if (waypoint != null && Pathblockers.ContainsKey(waypoint) && Pathblockers[waypoint].Count > 0)
        {
            return true;
        }

        return false;
    }

    public void GetRandomPath(WaypointParameters startPosition, LevelObject restrictWayTo, ref Stack<WaypointParameters> pathToFill)
    {
        Waypoint currentWaypoint = null;
        // If every waypoint is blocked, the loop below accepts a blocked one instead of repeating
        // forever.
        bool anyWaypointOpen = AllWaypoints.Exists(waypoint => !IsWaypointBlocked(waypoint));
        while (currentWaypoint == null || (IsWaypointBlocked(currentWaypoint) && anyWaypointOpen))
        {
            currentWaypoint = AllWaypoints[Random.Range(0, AllWaypoints.Count)];
        }
        // The target snaps without the radius limit, and restrictWayTo limits which waypoints the
        // route may enter.
        GetDistanceAndFillPath(startPosition, currentWaypoint.GetParameters(), false, ref pathToFill, restrictWayTo);
    }

    /// <summary>
    /// A linear scan over AllWaypoints that skips waypoints with null Neighbors and returns null
    /// for a null position. With onlyNearestWaypoint, a waypoint farther than NearestPointDistance
    /// is never chosen, so the result can be null.
    /// </summary>
    public Waypoint GetNearestWaypoint(WaypointParameters position, bool onlyNearestWaypoint)
    {
        Waypoint nearestPoint = null;
        float distance = float.MaxValue;
        foreach (Waypoint waypoint in AllWaypoints)
        {
            if (waypoint.Neighbors == null)
            {
                continue;
            }

            Vector3 waypointPos = waypoint.transform.position;

            if (position == null)
            {
                continue;
            }

            float delta = Vector3.Distance(waypointPos, position.Position);

            if (delta < distance)
            {
                if (!onlyNearestWaypoint || delta <= NearestPointDistance)
                {
                    distance = delta;
                    nearestPoint = waypoint;
                }
            }
        }

        return nearestPoint;
    }

    public bool HasBlockerNear(WaypointParameters workingPointPosition)
    {
        // When no waypoint lies within the snap radius, IsWaypointBlocked receives null and the
        // answer is false.
        if (IsWaypointBlocked(GetNearestWaypoint(workingPointPosition, true)))
        {
            return true;
        }

        return false;
    }

    public bool HasPathFromStart(WaypointParameters endPosition, bool onlyNearestWaypoint, bool ignoreBlocking = false)
    {
        if (StartPoint != null)
        {
            return HasPath(StartPoint.GetParameters(), endPosition, onlyNearestWaypoint, ignoreBlocking);
        }
        
        return false;
    }

    public bool HasPath(WaypointParameters startPosition, WaypointParameters endPosition, bool onlyNearestWaypoint, bool ignoreBlocking = false)
    {
        Stack<WaypointParameters> path = null;
        // float.MaxValue is the unreachable marker from GetDistanceAndFillPath; a null path asks
        // for the distance only.
        return GetDistanceAndFillPath(startPosition, endPosition, onlyNearestWaypoint, ref path, null, ignoreBlocking) < float.MaxValue;
    }

    public float GetDistance(Vector3 startPoint, WaypointParameters endPoint)
    {
        return GetDistance(new WaypointParameters(startPoint, 1), endPoint);
    }

    public float GetDistance(WaypointParameters startPoint, WaypointParameters endPoint)
    {
        Stack<WaypointParameters> path = null;
        // Points within the snap radius count as the same place and skip the search.
        if (Vector3.Distance(startPoint.Position, endPoint.Position) <= NearestPointDistance)
        {
            return 0;
        }

        return GetDistanceAndFillPath(startPoint, endPoint, false, ref path);
    }

    /// <summary>
    /// Runs a Dijkstra search over the waypoint graph. The start snaps to its nearest waypoint at
    /// any distance, and the end snaps only within the radius when onlyNearestWaypoint is set.
    /// Returns float.MaxValue if either snap fails or the end is unreachable; otherwise returns the
    /// distance between the two waypoints and refills pathToFill when it is non-null.
    /// </summary>
    public float GetDistanceAndFillPath(WaypointParameters startPosition, WaypointParameters endPosition, bool onlyNearestWaypoint, ref Stack<WaypointParameters> pathToFill, LevelObject restrictWayTo = null, bool ignoreBlocking = false)
    {
        Waypoint startPoint = GetNearestWaypoint(startPosition, false);
        Waypoint endPoint = GetNearestWaypoint(endPosition, onlyNearestWaypoint);

        if (startPoint == null || endPoint == null)
        {
            return float.MaxValue;
        }

        _dijkstraDistances.Clear();
        _dijkstraVisitedPoints.Clear();
        _dijkstraPointOrigin.Clear();

        _dijkstraDistances.Add(startPoint, 0);

        Waypoint currentPoint = startPoint;

        while (currentPoint != null)
        {
            foreach (Waypoint neighbor in currentPoint.Neighbors)
            {
                // A neighbour is entered only if it is unvisited, allowed for restrictWayTo,
                // unblocked unless ignoreBlocking is set, and links back, so one-way links are
                // never used. The start waypoint itself is never checked for blocking.
                if (_dijkstraVisitedPoints.Contains(neighbor) // already visited
                    || (restrictWayTo != null && !neighbor.GetParameters().IsLevelObjectAllowed(restrictWayTo)) // move is restricted
                    || (!ignoreBlocking && IsWaypointBlocked(neighbor)) // waypoint is blocked
                    || !neighbor.Neighbors.Contains(currentPoint)) // next waypoint has no link back to current point
                {
                    continue;
                }
                float distance = Vector3.Distance(currentPoint.GetParameters().Position, neighbor.GetParameters().Position) + _dijkstraDistances[currentPoint];
                if (!_dijkstraDistances.ContainsKey(neighbor))
                {
                    _dijkstraDistances.Add(neighbor, distance);
                    _dijkstraPointOrigin.Add(neighbor, currentPoint);
                }
                else if (distance < _dijkstraDistances[neighbor])
                {
                    _dijkstraDistances[neighbor] = distance;
                    _dijkstraPointOrigin[neighbor] = currentPoint;
                }
            }

            _dijkstraVisitedPoints.Add(currentPoint);

            currentPoint = null;
            // Picks the closest unvisited waypoint by linear scan, skipping any already farther
            // than the end's tentative distance; the search ends when none is left.
            foreach (Waypoint waypoint in _dijkstraDistances.Keys)
            {
                if (_dijkstraVisitedPoints.Contains(waypoint) ||
                    (_dijkstraDistances.ContainsKey(endPoint) && _dijkstraDistances[waypoint] > _dijkstraDistances[endPoint]))
                {
                    continue;
                }

                if (currentPoint == null || _dijkstraDistances[waypoint] < _dijkstraDistances[currentPoint])
                {
                    currentPoint = waypoint;
                }
            }
        }

        if (!_dijkstraDistances.ContainsKey(endPoint))
        {
            return float.MaxValue;
        }
        // If the start links to the end's predecessor and lies within 0.1 of the segment from that
        // predecessor to the end, the route goes straight from start to end. Example: predecessor
        // at (0,0,0), end at (10,0,0), start at (4,0,0) gives 4 + 10 = 14, which becomes 6.
        if (_dijkstraPointOrigin.ContainsKey(endPoint) && startPoint.Neighbors.Contains(_dijkstraPointOrigin[endPoint]))
        {
            Vector3 p = GeometryUtils.ProjectPointOnLineSegment(
                _dijkstraPointOrigin[endPoint].GetParameters().Position, endPoint.GetParameters().Position,
                startPoint.GetParameters().Position);
            float dist = Vector3.Distance(p, startPoint.GetParameters().Position);
            if (dist < 0.1f)
            {
                _dijkstraDistances[endPoint] =
                    Vector3.Distance(startPoint.GetParameters().Position, endPoint.GetParameters().Position);
                _dijkstraPointOrigin[endPoint] = startPoint;
            }
        }
        if (pathToFill == null)
        {
            return _dijkstraDistances[endPoint];
        }

        pathToFill.Clear();
        // The stack is filled end first, so popping yields startPosition, the start waypoint, any
        // intermediate waypoints, the end waypoint and finally the exact endPosition.
        pathToFill.Push(endPosition); // add exact end point
        pathToFill.Push(endPoint.GetParameters());
        currentPoint = endPoint;
        // When start and end snap to the same waypoint this loop does not run, and the path is
        // startPosition, that waypoint and endPosition.
        while (currentPoint != startPoint)
        {
            currentPoint = _dijkstraPointOrigin[currentPoint];
            pathToFill.Push(currentPoint.GetParameters());
        }
        pathToFill.Push(startPosition);

        return _dijkstraDistances[endPoint];
    }


    #endregion
}
