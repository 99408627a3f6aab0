/*
 * Counts activations against Counters[0]. Once the count reaches it, the first counter and first
 * next-state description are dropped and counting restarts. E.g. Counters [2] sends the first two
 * activations to the first description and the third to the second.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateWithTransitionBasedOnCounter : LevelObjectState 
{
    [SerializeField]
    private List<int> Counters;
    private int CurrentCounter;

    public override void OnEnable()
    {
        if(Counters.Count > 0)
        {
            if (CurrentCounter >= Counters[0])
            {
                Counters.RemoveAt(0);
                _NextStateDescriptions.RemoveAt(0);
                CurrentCounter = 0;
            }
            else
            {
                CurrentCounter++;
            }
        }
        GotoNextState();
    }

    /// <summary>
    /// Always returns the head description, ignoring index, or null when none remain.
    /// </summary>
    public override ExtendedStateDescription GetNextState(int index = -1)
    {
        if (_NextStateDescriptions.Count > 0)
        {
            return _NextStateDescriptions[0];
        }
        return null;
    }

}
