// Stand-in for Unity's SceneManager: scenes are JSON files in the host's scene folders, loaded asynchronously.
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only the name is exposed here; Unity's Scene also has public members such as buildIndex,
    /// path and isLoaded.
    /// </summary>
    public struct Scene
    {
        internal int handle;
        internal string sceneName;

        public string name => sceneName;
    }

    public static class SceneManager
    {
        internal static readonly Scene DontDestroyScene = new Scene { handle = -1, sceneName = "DontDestroyOnLoad" };
        internal static List<string> Folders = new List<string>();
        private static Scene active;
        private static int lastHandle;
        private static readonly List<(AsyncOperation op, string file, string name)> pending = new List<(AsyncOperation, string, string)>();

        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => active;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            string file = FindFile(sceneName);
            if (file == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has no file in " + string.Join(", ", Folders));
                return null;
            }
            var op = new AsyncOperation();
            pending.Add((op, file, sceneName));
            return op;
        }

        internal static string FindFile(string sceneName)
        {
            foreach (string folder in Folders)
            {
                string file = Path.Combine(folder, sceneName + ".json");
                if (File.Exists(file))
                    return file;
            }
            return null;
        }

        internal static void Load(string file, string sceneName)
        {
            active = new Scene { handle = ++lastHandle, sceneName = sceneName };
            foreach (GameObject root in Loader.LoadObjects(file, false))
                Engine.Activate(root);
        }

        internal static void ProcessLoads()
        {
            foreach (var load in pending.ToArray())
            {
                if (load.op.progress < 0.9f)
                {
                    // Progress jumps to 0.9 in one pass; in Unity it rises over frames while
                    // loading, also holding at 0.9 until activation is allowed.
                    load.op.progress = 0.9f;
                    continue;
                }
                if (!load.op.allowSceneActivation)
                    continue;
                pending.Remove(load);
                Scene old = active;
                Unload(old, false);
                Load(load.file, load.name);
                Engine.Call(() => activeSceneChanged?.Invoke(old, active));
                load.op.progress = 1f;
                load.op.isDone = true;
            }
        }

        internal static void Unload(Scene scene, bool everything)
        {
            Engine.DestroyNow(Engine.Objects.Where(go => go.transform.parent is null && !go.destroyed && (everything || go.scene.handle == scene.handle)).ToArray());
            Engine.Call(() => sceneUnloaded?.Invoke(scene));
        }

        internal static void Reset()
        {
            pending.Clear();
            active = default(Scene);
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
