/*
 * Extends the state-transition bonus to record every transition it makes, with the object's state
 * before and after, and to undo those transitions when the bonus ends. TransitObject adds a
 * record, and OnLevelObjectStateChanged drops the record once its object leaves the target state.
 * DisableBonus returns objects still in their target state to the recorded original.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Bonus/Bonus State Transition Bonus", fileName = "BonusStateTransitionBonus")]
public class BonusStateTransitionBonus : LevelObjectStateTransitionBonus
{
    private class TransitedObject
    {
        public LevelObject TargetLevelObject;
        public string OriginalStateName;
        public string TargetStateName;

        public TransitedObject(LevelObject targetLevelObject, string originalStateName, string targetStateName)
        {
            TargetLevelObject = targetLevelObject;
            OriginalStateName = originalStateName;
            TargetStateName = targetStateName;
        }
    }

    [SerializeField]
    private List<TransitedObject> TransitedObjects;
    [SerializeField]
    private bool manyObjects;

    public override void EnableBonus()
    {
        // Created before base.EnableBonus because, with no wait time, the base transitions objects
        // at once through TransitObject.
        TransitedObjects = new List<TransitedObject>();
        base.EnableBonus();
    }

    public override void DisableBonus()
    {
        base.DisableBonus();
        if (TransitedObjects != null)
        {
            var transitedObjects = TransitedObjects.ToList();
            foreach (TransitedObject transitedObject in transitedObjects)
            {
                Debug.Log(transitedObject.TargetLevelObject + " - " + transitedObject.TargetLevelObject.CurrentStateName);
                // Objects that have since moved to another state are left alone.
                if (transitedObject.TargetLevelObject.CurrentStateName == transitedObject.TargetStateName)
                {
                    Debug.Log(transitedObject.OriginalStateName);
                    transitedObject.TargetLevelObject.CurrentStateName = transitedObject.OriginalStateName;
                }

            }
            TransitedObjects.Clear(); 
        }
    }

    protected override void OnLevelObjectStateChanged(GameEvent gameEvent)
    {
        base.OnLevelObjectStateChanged(gameEvent);

        LevelObject levelObject = gameEvent.Target as LevelObject;

        foreach (TransitedObject transitedObject in TransitedObjects)
        {
            if (transitedObject.TargetLevelObject == levelObject && transitedObject.TargetLevelObject.CurrentStateName != transitedObject.TargetStateName)
            {
                // Returning right after Remove keeps the foreach from continuing over the changed
                // list.
                TransitedObjects.Remove(transitedObject);
                if (!manyObjects)
                {
                    DisableBonus();
                }
                return;
            }
        }
    }

    protected override void TransitObject(LevelObject targetLevelObject, string stateName)
    {
        TransitedObjects.Add(new TransitedObject(targetLevelObject, targetLevelObject.CurrentStateName, stateName));
        base.TransitObject(targetLevelObject, stateName);
    }
}
