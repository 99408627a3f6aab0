/*
 * Generic base for one-per-scene components. Instance returns the assigned T, or finds one in the
 * scene, or else creates a GameObject carrying T. The private setter keeps the first value it gets
 * and calls Init on it once. Statics are separate for each T. After the live instance is
 * destroyed, nothing new is created until a scene unloads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class SceneSingleton<T> : MonoBehaviour where T:SceneSingleton<T>
{
    private static T _instance;
    private static bool _waitForNextScene = false;
    public static T Instance
    {
        get
        {
            if (!Application.isPlaying)
            {
                return null;
            }
            if (_instance == null)
            {
                Instance = FindObjectOfType<T>();
            }
            if (_instance != null)
            {
                return _instance;
            }
            // Between teardown and scene unload, callers get null and must check for it.
            if (_waitForNextScene)
            {
                return null;
            }
            GameObject go = new GameObject(typeof(T).ToString());
            Instance = go.AddComponent<T>();
            return _instance;
        }
        private set
        {
            // Later assignments are ignored, so a second copy's Awake leaves the first instance in
            // place.
            if(_instance != null)
            {
                return;
            }
            _instance = value;
            if (_instance != null)
            {
                _instance.Init();
            }
        }
    }

    protected abstract void Init();

    protected virtual void Awake()
    {
        Instance = this as T;
        if (Instance != this)
        {
            // Duplicates are destroyed.
            Destroy(gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        if(_instance != this)
        {
            // A duplicate being destroyed must not clear the live instance.
            return;
        }
        _instance = null;
        _waitForNextScene = true;
        // OnSceneUnloaded clears the flag and unsubscribes itself.
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    private static void OnSceneUnloaded(Scene scene)
    {
        _waitForNextScene = false;
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }
}
