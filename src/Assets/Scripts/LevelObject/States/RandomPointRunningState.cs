/*
 * Running state that, once started, wanders along a random road path, or goes straight to its next
 * state when its path is blocked.
 */
using UnityEngine;

public class RandomPointRunningState : RunningState
{
    protected override void StartRunning()
    {
        base.StartRunning();
        if (!_LevelObject.IsPathBlocked())
        {
            while (!RunToRandomPoint())
            {
                RunToRandomPoint();
            }
        }
        else
        {
            GotoNextState();
        }
    }
}
