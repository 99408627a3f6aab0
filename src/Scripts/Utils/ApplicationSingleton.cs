/*
 * Keeps a SceneSingleton's object alive across scene loads, but only for the current Instance and
 * only in play mode.
 */
using UnityEngine;

public abstract class ApplicationSingleton<T> : SceneSingleton<T> where T : ApplicationSingleton<T>
{
    protected override void Awake()
    {
        base.Awake();
        if (Instance != this || !Application.isPlaying)
        {
            return;
        }

        DontDestroyOnLoad(gameObject);
    }
}
