/*
 * Scene point with neighbor links that copies its serialized settings into a WaypointParameters
 * object during Awake, which GetParameters then returns.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Waypoint : MonoBehaviour
{
    [SerializeField] private float _SpeedModifier = 1;

    [SerializeField] private List<PossibleStatesDescription> RestrictToSpecificObjectsStates;

    public int RoadSprite = -1;
    
    [SerializeField] private int MultipleAnimationsIndex;

    public List<Waypoint> Neighbors;

    private WaypointParameters _waypointParameters;

    #region Methods

    public WaypointParameters GetParameters()
    {
        return _waypointParameters;
    }

    private void Awake()
    {
        // Position is captured once here, so later moves of the transform are not reflected;
        // before Awake, GetParameters returns null.
        _waypointParameters = new WaypointParameters(transform.position, _SpeedModifier, MultipleAnimationsIndex, RestrictToSpecificObjectsStates);
    }

    #endregion
}
