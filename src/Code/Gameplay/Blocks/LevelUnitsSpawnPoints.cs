/*
 * Spawns units from a set of prefabs at randomly chosen waypoints. It starts when its triggers
 * complete, or when the level starts if the triggers were already complete. BeginSpawnObjects
 * resets the counters, precaches the prefabs, works out which configured waypoints are reachable
 * and unblocked, starts the SpawnObjects coroutine and subscribes to release and blocker events.
 * The coroutine waits between spawns for a time scaled by active respawn bonuses and keeps within
 * both a concurrent and a total unit cap. Blocker events keep the available waypoint list current
 * through Road, release events free concurrent slots, and disabling unregisters everything and
 * stops the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelUnitsSpawnPoints : TriggeredBehaviour
{
    [SerializeField] private LevelObjectsContainer _Container;

    [SerializeField] private List<GameObject> _PossibleUnitsPrefabs;

    [SerializeField] private float _TimeBetweenSpawn;
    /// <summary>
    /// Caps the units alive at once; a slot frees when OnLevelObjectReleased removes a unit from
    /// _SpawnedUnits.
    /// </summary>
    [SerializeField] private int _MaximumUnitsCountAtSameTime;
    /// <summary>
    /// Caps spawns over a whole run; _SpawnedUnitsCount never decreases, so released units do not
    /// give spawns back.
    /// </summary>
    [SerializeField] private int _TotalUnitsCount;

    /// <summary>
    /// Passed to Road.HasPathFromStart as its ignoreBlocking argument, so blockers along the route
    /// do not make a waypoint unreachable; a blocker near the waypoint itself still removes it.
    /// </summary>
    [SerializeField] private bool IgnoreObstacles;
    [SerializeField] private List<Waypoint> _SpawnWaypoints;

    /// <summary>
    /// Refilled by Level.GetActiveBonuses on each spawn cycle and created lazily in SpawnObjects.
    /// </summary>
    private HashSet<RespawnSpeedBonus> _respawnSpeedBonuses;
    
    private Coroutine _SpawnCoroutine;

    // containers for running
    private List<GameObject> _SpawnedUnits;
    private int _SpawnedUnitsCount;
    /// <summary>
    /// The subset of _SpawnWaypoints that currently has a path from the road start and no blocker
    /// near it; maintained by RefreshAvailableSpawnPoints.
    /// </summary>
    private List<Waypoint> _AvailableSpawnWaypoints;
    /// <summary>
    /// Set in the coroutine's first step; Unity runs that step inside StartCoroutine, so it is
    /// already true when BeginSpawnObjects returns, which stops TriggersComplete and OnLevelStarted
    /// from starting a second loop.
    /// </summary>
    private bool isRunning;

    public override void OnEnable()
    {
        base.OnEnable();

        if (Level.Instance != null)
        {
            Level.Instance.AddSpawnPoints(this);
        }

        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelStarted,
                OnLevelStarted);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();

        if (Level.Instance != null)
        {
            Level.Instance.RemoveSpawnPoints(this);
        }

        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelStarted,
                OnLevelStarted);
        }

        StopSpawnObjects();
    }

    protected override void TriggersComplete()
    {
        // A component with no triggers is not started from here; only OnLevelStarted can start it.
        if (Triggers == null || Triggers.Count == 0)
        {
            return;
        }

        if(!isRunning)
        {
            BeginSpawnObjects();
        }
    }

    private void OnLevelStarted(GameEvent gameEvent)
    {
        // The listener is removed before any check, so the level start is handled at most once per
        // enable.
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelStarted, OnLevelStarted);
        }

        if (IsComplete && !isRunning)
        {
            BeginSpawnObjects();
        }
    }

    private void BeginSpawnObjects()
    {
        // Each start resets the live list and the total counter, so a restart gets the full
        // _TotalUnitsCount again.
        _AvailableSpawnWaypoints = new List<Waypoint>();
        _SpawnedUnits = new List<GameObject>();
        _SpawnedUnitsCount = 0;

        if (SceneSingleton<PrefabsCache>.Instance != null)
        {
            for (int i = 0; i < _PossibleUnitsPrefabs.Count; i++)
            {
                SceneSingleton<PrefabsCache>.Instance.CheckPrefabForCache(_PossibleUnitsPrefabs[i], PrefabsCachePriority.Slowly);
            }
        }

        // Must run before the coroutine starts, because the coroutine's first step reads
        // _AvailableSpawnWaypoints.Count.
        RefreshAvailableSpawnPoints();

        _SpawnCoroutine = StartCoroutine(SpawnObjects());

        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelObjectReleased,
                OnLevelObjectReleased);
            // Adding or removing a blocker can change reachability, so the available waypoints are
            // recomputed on each such event.
            SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.PathblockerRemoved,
                RefreshAvailableSpawnPoints);
            SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.PathblockerAdded,
                RefreshAvailableSpawnPoints);
        }
    }

    private void StopSpawnObjects()
    {
        if (_SpawnCoroutine != null)
        {
            isRunning = false;
            StopCoroutine(_SpawnCoroutine);
        }
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelObjectReleased,
                OnLevelObjectReleased);
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.PathblockerRemoved,
                RefreshAvailableSpawnPoints);
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.PathblockerAdded,
                RefreshAvailableSpawnPoints);
        }
    }

    /// <summary>
    /// The optional event parameter lets this method serve directly as a blocker event listener. A
    /// configured waypoint is dropped when it loses its path from the road start or gains a blocker
    /// within Road.NearestPointDistance. It is added back once both checks pass again.
    /// </summary>
    private void RefreshAvailableSpawnPoints(GameEvent gameEvent = null)
    {
        if (Level.Instance == null)
        {
            return;
        }

        for (int i = 0; i < _SpawnWaypoints.Count; i++)
        {
            Waypoint waypoint = _SpawnWaypoints[i];
            if (_AvailableSpawnWaypoints.Contains(waypoint))
            {
                if (!Level.Instance.Road.HasPathFromStart(waypoint.GetParameters(), true, IgnoreObstacles) 
                    || Level.Instance.Road.HasBlockerNear(waypoint.GetParameters()))
                {
                    _AvailableSpawnWaypoints.Remove(waypoint);
                }
            }
            else
            {
                if(!_AvailableSpawnWaypoints.Contains(waypoint) && Level.Instance.Road.HasPathFromStart(waypoint.GetParameters(), true, IgnoreObstacles)
                    && !Level.Instance.Road.HasBlockerNear(waypoint.GetParameters()))
                {
                    _AvailableSpawnWaypoints.Add(waypoint);
                }
            }
        }
    }

    private void OnLevelObjectReleased(GameEvent gameEvent)
    {
        GameObject releasedObject = (gameEvent.Target as LevelObject).gameObject;
        // Only units spawned here are tracked; removing one frees a slot under
        // _MaximumUnitsCountAtSameTime but does not lower _SpawnedUnitsCount.
        if (_SpawnedUnits.Contains(releasedObject))
        {
            _SpawnedUnits.Remove(releasedObject);
        }
    }

    private IEnumerator SpawnObjects()
    {
        if(!isRunning)
        {
            isRunning = true;
        }

        if(_respawnSpeedBonuses == null)
        {
            _respawnSpeedBonuses = new HashSet<RespawnSpeedBonus>();
        }

        WaitForSeconds waitSecond = new WaitForSeconds(1);
        while(true)
        {
            // Spawns only while a waypoint is available, a concurrent slot is free and the total
            // cap is not reached; otherwise it polls once a second.
            if (_AvailableSpawnWaypoints.Count > 0 && _SpawnedUnits.Count < _MaximumUnitsCountAtSameTime && _SpawnedUnitsCount < _TotalUnitsCount)
            {
                float respawnTime = _TimeBetweenSpawn;
                
                //Here we calc  bonuses that effect Respawn time if any here
                if(Level.Instance != null)
                {
                    Level.Instance.GetActiveBonuses<RespawnSpeedBonus>(ref _respawnSpeedBonuses);
                }

                foreach (RespawnSpeedBonus bonus in _respawnSpeedBonuses)
                {
                    // Modifiers multiply: a 4 s base with bonuses of 0.5 and 0.75 waits 4 × 0.5 ×
                    // 0.75 = 1.5 s.
                    respawnTime*=bonus.GetSpawnTimeModifier();
                }

                yield return new WaitForSeconds(respawnTime);

                // Blocker events during the wait can empty the available list, so it is checked
                // again; continue skips this spawn and goes back to the cap checks.
                if (_AvailableSpawnWaypoints.Count == 0 || SceneSingleton<PrefabsCache>.Instance == null)
                {
                    continue;
                }

                // Random.Range with integer arguments excludes its upper bound, so both indices
                // stay inside their lists.
                Waypoint spawnWaypoint = _AvailableSpawnWaypoints[UnityEngine.Random.Range(0, _AvailableSpawnWaypoints.Count)];
                GameObject unit = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(_PossibleUnitsPrefabs[UnityEngine.Random.Range(0, _PossibleUnitsPrefabs.Count)], null);
                // Parenting with worldPositionStays false keeps the instance's local values, and
                // the next line then sets the world position to the waypoint.
                unit.transform.SetParent(_Container.transform, false);
                unit.transform.position = spawnWaypoint.transform.position;

                _SpawnedUnits.Add(unit);
                _SpawnedUnitsCount++;

                if (SceneSingleton<GameEventDispatcher>.Instance != null)
                {
                    SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelObjectSpawned, unit.GetComponent<LevelObject>()));
                }
            }
            else
            {
                yield return waitSecond;
            }
        }
    }
}
