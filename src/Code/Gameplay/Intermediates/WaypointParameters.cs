/*
 * Holds a waypoint's position, base speed, animation index and an optional list of object-state
 * restrictions. GetSpeedModifier passes the base speed through every speed-limit bonus the Level
 * reports as active. The two IsLevelObject methods test a LevelObject against the restriction
 * list, and an empty list means no restriction.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WaypointParameters
{
    public Vector3 Position;

    [SerializeField] protected float SpeedModifier;
    public int MultipleAnimationsIndex;

    [SerializeField] protected List<PossibleStatesDescription> RestrictToSpecificObjectsStates;

    private HashSet<WaypointSpeedLimitBonus> _waypointSpeedLimitBonuses;

    /// <summary>
    /// Leaves the restriction list null, which both query methods treat the same as an empty list.
    /// </summary>
    public WaypointParameters()
    {

    }

    public WaypointParameters(Vector3 position, float speedModifier)
    {
        Position = position;
        SpeedModifier = speedModifier;
        MultipleAnimationsIndex = 0;
        RestrictToSpecificObjectsStates = new List<PossibleStatesDescription>();
    }

    public WaypointParameters(Vector3 position, float speedModifier, int multipleAnimationsIndex, List<PossibleStatesDescription> restrictToSpecificObjectsStates)
    {
        Position = position;
        SpeedModifier = speedModifier;
        MultipleAnimationsIndex = multipleAnimationsIndex;
        // Copies the caller's list, so later edits to it do not change these parameters.
        RestrictToSpecificObjectsStates = new List<PossibleStatesDescription>(restrictToSpecificObjectsStates);
    }

    public float GetSpeedModifier()
    {
        float bonusSpeed = SpeedModifier;
        // The bonus set is created once and then handed to Level.Instance by reference on every
        // call.
        if(_waypointSpeedLimitBonuses == null)
        {
            _waypointSpeedLimitBonuses = new HashSet<WaypointSpeedLimitBonus>();
        }
        Level.Instance.GetActiveBonuses(ref _waypointSpeedLimitBonuses);

        foreach (WaypointSpeedLimitBonus bonus in _waypointSpeedLimitBonuses)
        {
            // Bonuses chain: with a base of 1.5, the first bonus receives 1.5 and each following
            // one receives the previous result.
            bonusSpeed = bonus.GetLimitedSpeed(bonusSpeed);
        }

        return bonusSpeed;
    }

    public bool IsLevelObjectInRestrictedList(LevelObject levelObject, string targetState = null)
    {
        if(RestrictToSpecificObjectsStates!=null && RestrictToSpecificObjectsStates.Count>0)
        {
            for (int index = 0; index < RestrictToSpecificObjectsStates.Count; index++)
            {
                PossibleStatesDescription description = RestrictToSpecificObjectsStates[index];

                if (description.IsLevelObjectAffected(levelObject, targetState, false))
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsLevelObjectAllowed(LevelObject levelObject, string targetState = null)
    {
        // This check is needed because IsLevelObjectInRestrictedList returns false for an empty
        // list, whereas here an empty list allows every object.
        if (RestrictToSpecificObjectsStates != null && RestrictToSpecificObjectsStates.Count > 0)
        {
            return IsLevelObjectInRestrictedList(levelObject, targetState);
        }
        
        return true;
    }
}
