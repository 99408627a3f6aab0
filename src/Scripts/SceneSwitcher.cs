/*
 * Switches scenes behind a persistent preloader overlay: SwitchTo shows the overlay and starts an
 * asynchronous load, and the activeSceneChanged handler hides it once the new scene is active.
 * WaitForNextScene stays true in between. During each load the coroutine clears all audio and game
 * event listeners so nothing from the old scene carries over.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneSwitcher : ApplicationSingleton<SceneSwitcher>
{
    /// <summary>
    /// Set by SwitchTo and cleared by SceneChanged.
    /// </summary>
    public static bool WaitForNextScene = false;

    private string LastScene = string.Empty;
    public string LastSceneName
    {
        get
        {
            return LastScene;
        }
    }

    private Preloader _preloader;

    protected override void Init()
    {
    }

    void Start()
    {
        SceneManager.activeSceneChanged += SceneChanged;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }


    public void SwitchTo(string sceneName, bool withHeader = false)
    {
        // An empty name is ignored and nothing changes.
        if(!sceneName.Equals(string.Empty))
        {
            WaitForNextScene = true;
            if(Level.Instance != null)
            {
                Level.Instance.Paused = false;
            }
            // Also needed for loading, because the coroutine waits with WaitForSeconds, which runs
            // on scaled time and would stall at a time scale of 0.
            Time.timeScale = 1;
            if(_preloader == null)
            {
                // Loaded from Resources once and reused on later switches.
                _preloader = Instantiate(Resources.Load<Preloader>("Preloader"));
            }
            // Reassigned on every switch because Camera.main belongs to the scene being left.
            _preloader.GetComponent<Canvas>().worldCamera = Camera.main;
            _preloader.GetComponent<Canvas>().sortingLayerName = "Preloader";
            // Recorded before loading, so LastSceneName names the scene being left.
            LastScene = SceneManager.GetActiveScene().name;
            _preloader.Show(withHeader);
            StartCoroutine(LoadNewScene(sceneName));
        }
    }

    void SceneChanged(Scene oldScene, Scene newScene)
    {
        WaitForNextScene = false;
        if(_preloader != null)
        {
            _preloader.gameObject.SetActive(false);
        }
    }

    void OnSceneUnloaded(Scene scene)
    {
        // Unsubscribes itself, so it runs only for the first scene that unloads.
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    IEnumerator LoadNewScene(string sceneName)
    {
        var wait = new WaitForSeconds(0.1f);
        Image progressbar = _preloader.ProgressImage;

        if (progressbar != null)
        {
            progressbar.fillAmount = 0.0f;
            yield return wait;
        }
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);

        if (progressbar != null)
        {
            // While activation is held, Unity stops load progress at 0.9; this loop nudges the bar
            // by 0.01 per frame until that point, then lets the scene activate.
            async.allowSceneActivation = false;
            while (!async.isDone && async.progress < 0.9f)
            {
                progressbar.fillAmount += 0.01f;
                yield return null;
            }
            async.allowSceneActivation = true;
        }
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.ClearAudio();
        }
        if (GameEventDispatcher.Instance != null)
        {
            GameEventDispatcher.Instance.ClearListeners();
        }
        if (progressbar != null)
        {
            // Fills by 0.05 every 0.1 s, at most 20 steps; a bar at 0.3 needs about 14 more steps.
            while (progressbar.fillAmount < 1.0f)
            {
                progressbar.fillAmount += 0.05f;
                yield return wait;
            }
        }
        else
        {
            yield return wait;
        }
    }
}
