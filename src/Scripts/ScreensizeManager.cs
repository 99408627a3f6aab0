/*
 * Persistent component whose Awake runs a coroutine. It steps the game window through resolutions,
 * derives the FactAspectRatio and TargetAspectRatio statics that CameraFitter reads, and centers
 * the window in windowed mode. On that first run it then switches to the Splash scene, while
 * CheckScreenSize reruns the sequence without switching. The Win32 calls find the window by
 * windowName, so it must match the current title, which SetWindowTitle keeps in sync.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections;

public class ScreensizeManager : MonoBehaviour
{
    /// <summary>
    /// Both default to 4:3 until the coroutine finishes, so early readers see no letterboxing.
    /// </summary>
    public static float FactAspectRatio = 4f / 3f;
    public static float TargetAspectRatio = 4f / 3f;

    static int windowWidth;
    static int windowHeight;
    static string windowName;
    static ScreensizeManager Instance;

    [DllImport("user32.dll")]
    private static extern bool SetWindowPos(System.IntPtr hwnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);
    [DllImport("user32.dll")]
    public static extern System.IntPtr FindWindow(System.String className, System.String windowName);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern bool SetWindowText(System.IntPtr hwnd, System.String lpString);

    public static void CheckScreenSize()
    {
        if(Instance != null)
        {
            Instance.StartCoroutine(Instance.DoCheckScreenSize());
        }
    }

    public static void SetWindowTitle(string title)
    {
        // The lookup uses the old title before windowName is updated.
        SetWindowText(FindWindow(null, windowName), title);
        windowName = title;
    }

    public static void SetPosition(int x, int y, int resX = 0, int resY = 0)
    {
        System.IntPtr hwnd = FindWindow(null, windowName);
        // The flag is 1 when either size is zero, otherwise 0.
        SetWindowPos(hwnd, 0, x, y, resX, resY, resX * resY == 0 ? 1 : 0);
    }

    private IEnumerator DoCheckScreenSize(bool next = false)
    {
        // Waits use real time, so Time.timeScale does not stall the sequence.
        var wait = new WaitForSecondsRealtime(0.1f);
        Screen.SetResolution(1024, 768, false);
        yield return wait;
        Screen.SetResolution(2732, 1536, true);
        yield return wait;
        if (ProfileManager.GetCurrentProfile().Fullscreen)
        {
            FactAspectRatio = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;
            // Clamped to between 4:3 and 16:9. Example: 2560x1080 gives Fact 2.37 and Target
            // 1.778, so the resolution becomes 1920x1080. 1280x1024 gives Fact 1.25 and Target
            // 1.333, so the resolution becomes 1365x1024 and CameraFitter letterboxes.
            TargetAspectRatio = Mathf.Clamp(FactAspectRatio, 4f / 3f, 16f / 9f);
            Screen.SetResolution((int)(Screen.currentResolution.height * TargetAspectRatio), Screen.currentResolution.height, true);
        }
        else
        {
            // Example: on a 1920x1080 display the window becomes 1365x768.
            windowHeight = Mathf.Min(768, Screen.currentResolution.height - 200);
            FactAspectRatio = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;
            TargetAspectRatio = Mathf.Clamp(FactAspectRatio, 4f / 3f, 16f / 9f);
            // Fact equals Target here, so CameraFitter never letterboxes a window.
            FactAspectRatio = TargetAspectRatio;
            windowWidth = (int)(windowHeight * TargetAspectRatio);
            Screen.SetResolution(windowWidth, windowHeight, false);
        }
        yield return wait;
        if (!ProfileManager.GetCurrentProfile().Fullscreen)
        {
            // Example: for that 1365x768 window, the position is (277, 156).
            SetPosition((Screen.currentResolution.width - windowWidth) / 2, (Screen.currentResolution.height - windowHeight) / 2);
        }
        if (next)
        {
            // Only the run started from Awake does this.
            SceneSingleton<SceneSwitcher>.Instance.SwitchTo("Splash");
        }
    }

    public void Awake()
    {
        windowName = Application.productName;
        Instance = this;
        // Survives scene loads, and the last Awake to run owns Instance.
        DontDestroyOnLoad(this);
        StartCoroutine(DoCheckScreenSize(true));
    }
}
