// Stand-in for Unity's Application, Debug, Screen and Resolution: paths, quitting and the log, printed to Host.Out.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { English, Unknown }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }
        public static string dataPath { get; internal set; }
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string productName => "Program";
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static string persistentDataPath
        {
            get
            {
                // Reads as $HOME/.local/share/Program and creates that folder on every read, while
                // Unity's Linux player uses a folder under ~/.config/unity3d.
                string path = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? "", ".local", "share", productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only raises the flag that Execute and Wait check, while Unity's Quit closes the player.
        /// </summary>
        public static void Quit()
        {
            Host.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Host.Out.WriteLine("OpenURL: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Out.WriteLine(message?.ToString() ?? "Null");
        }

        public static void LogWarning(object message)
        {
            Host.Out.WriteLine("Warning: " + (message?.ToString() ?? "Null"));
        }

        public static void LogError(object message)
        {
            Host.Out.WriteLine("Error: " + (message?.ToString() ?? "Null"));
        }

        public static void LogException(Exception exception)
        {
            Host.Out.WriteLine("Error: " + exception);
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int DesktopWidth = 1920;
        public static int DesktopHeight = 1080;

        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        public static bool fullScreen { get; private set; }
        public static Resolution currentResolution => new Resolution { width = DesktopWidth, height = DesktopHeight };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            SetResolution(1024, 768, false);
        }
    }
}
