/*
 * StartTimer sets a duration and a starting fraction. Each Update adds frame time until the
 * fraction reaches 1, then clears the timer and runs the callback once.
 */
using System;
using UnityEngine;

// Counts a state's time in level time (it stops while the level is paused).
public class LevelObjectTimer : MonoBehaviour
{
    private float _Time;
    private float _Elapsed;
    private Action _OnComplete;

    public float PercentPassed { get; private set; }

    public void StartTimer(float time, float percentPassed, Action onComplete)
    {
        _Time = time;
        // This lets a timer resume partway: 10 s started at 0.25 begins with 2.5 s elapsed.
        _Elapsed = time * percentPassed;
        PercentPassed = percentPassed;
        _OnComplete = onComplete;
    }

    public void StopTimer()
    {
        _OnComplete = null;
        PercentPassed = 0;
    }

    public void Update()
    {
        if (_OnComplete == null)
        {
            return;
        }
        _Elapsed += Time.deltaTime;
        // With a duration of zero or less, the timer completes on its first Update.
        PercentPassed = _Time > 0 ? Mathf.Clamp(_Elapsed / _Time, 0f, 1f) : 1;
        if (PercentPassed >= 1)
        {
            // The callback is saved before StopTimer clears it, so the callback can start a new
            // timer without that timer being wiped.
            Action onComplete = _OnComplete;
            StopTimer();
            onComplete();
        }
    }
}
