using System;
using UnityEngine;

public class LevelObjectTimer : MonoBehaviour
{
    public float PercentPassed { get; private set; }

    public void StartTimer(float time, float percentPassed, Action onComplete)
    {
    }

    public void StopTimer()
    {
    }
}
