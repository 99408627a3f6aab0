// Stand-in for Unity's player loop: the frame loop, messages and object lifetimes, and the Host API the player drives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Each frame moves game time by this fixed step, 1/30 s by default, while Unity measures
        /// each frame's real duration.
        /// </summary>
        public static float Step = 1f / 30f;
        public static TextWriter Out = Console.Out;
        public static bool QuitRequested { get; internal set; }

        public static void Start(string dataPath, string scenesFolder, string firstScene)
        {
            Application.dataPath = Path.GetFullPath(dataPath);
            Application.isPlaying = true;
            SceneManager.Folders.Clear();
            string name = firstScene;
            if (firstScene.EndsWith(".json") || File.Exists(firstScene))
            {
                string full = Path.GetFullPath(firstScene);
                SceneManager.Folders.Add(Path.GetDirectoryName(full));
                name = Path.GetFileNameWithoutExtension(full);
            }
            SceneManager.Folders.Add(Path.GetFullPath(scenesFolder));
            string file = SceneManager.FindFile(name);
            if (file == null)
                Debug.LogError("Scene '" + name + "' not found in " + string.Join(", ", SceneManager.Folders));
            else
                SceneManager.Load(file, name);
            Frame();
        }

        public static void Frame()
        {
            Engine.RunFrame();
        }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Step - 1e-4);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Frame();
        }

        public static GameObject Find(string path) => Engine.FindPath(Engine.Roots(), path);

        /// <summary>
        /// Picks its target by path with no raycast, while Unity finds the object under the pointer
        /// by raycasting from the mouse position.
        /// </summary>
        public static void Click(string path)
        {
            GameObject go = Target("click", path, true);
            if (go == null)
                return;
            // Carries only the mouse position with the button left at Left, while Unity also fills
            // the pressed object, click count, delta and more.
            PointerEventData data = Pointer();
            Bubble<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Bubble<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Bubble<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        public static void Hover(string path) => Chain<IPointerEnterHandler>("hover", path, (h, data) => h.OnPointerEnter(data));

        public static void Leave(string path) => Chain<IPointerExitHandler>("leave", path, (h, data) => h.OnPointerExit(data));

        public static void Type(string path, string text)
        {
            GameObject go = Target("type", path, true);
            if (go == null)
                return;
            if (go.GetComponent<InputField>() is InputField field)
                Engine.Call(() => field.text = text);
            else if (go.GetComponent<Slider>() is Slider slider && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                Engine.Call(() => slider.value = value);
            else if (go.GetComponent<ScrollRect>() is ScrollRect scroll && text.Split(' ') is string[] xy && xy.Length == 2
                && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float sx) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float sy))
                Engine.Call(() => scroll.normalizedPosition = new Vector2(sx, sy));
            else
                Out.WriteLine("type " + path + ": no InputField, no number for a Slider, or no X Y for a ScrollRect");
        }

        public static void Mouse(float x, float y, string action)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseDown = action == "down" || action == "click";
            Input.mouseUp = action == "up" || action == "click";
        }

        public static void Key(string keyCodeName)
        {
            if (Enum.TryParse(keyCodeName, true, out KeyCode key) && !int.TryParse(keyCodeName, out _))
                Input.keysDown.Add(key);
            else
                Out.WriteLine("key " + keyCodeName + ": unknown key");
        }

        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            if (path == null)
            {
                foreach (GameObject root in Engine.Roots())
                    Describe(root, root.name, sb);
                return sb.ToString();
            }
            GameObject go = Find(path);
            if (go == null || !go.activeInHierarchy)
                return "show " + path + (go == null ? ": not found\n" : ": not active\n");
            Describe(go, path, sb);
            return sb.ToString();
        }

        public static bool Execute(string line)
        {
            string[] words = line.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "click": Click(rest); break;
                case "hover": Hover(rest); break;
                case "leave": Leave(rest); break;
                case "type": TypeLine(rest); break;
                case "key": Key(rest); break;
                case "mouse" when args.Length >= 2 && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    && float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)
                    && (args.Length == 2 || Array.IndexOf(new[] { "down", "up", "click" }, args[2]) >= 0):
                    Mouse(x, y, args.Length > 2 ? args[2] : null);
                    break;
                case "mouse":
                    Out.WriteLine("mouse: expected X Y [down|up|click]");
                    return !QuitRequested;
                case "wait" when float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    Wait(seconds);
                    return !QuitRequested;
                case "wait":
                    Out.WriteLine("wait: expected SECONDS");
                    return !QuitRequested;
                case "show":
                    Out.Write(Show(rest.Length == 0 ? null : rest));
                    return !QuitRequested;
                case "quit":
                    return false;
                case "":
                    return !QuitRequested;
                default:
                    Out.WriteLine("unknown command: " + line.Trim());
                    return !QuitRequested;
            }
            Frame();
            return !QuitRequested;
        }

        public static void Shutdown()
        {
            SceneManager.Unload(SceneManager.GetActiveScene(), true);
            Engine.Reset();
            Coroutines.All.Clear();
            Time.Reset();
            Input.EndFrame();
            Input.mousePosition = Vector3.zero;
            Resources.Cache.Clear();
            Loader.Reset();
            SceneManager.Reset();
            Screen.Reset();
            // Reseeds with a fixed 1, so every run after Shutdown repeats the same sequence, while
            // Unity seeds its generator from an arbitrary value at startup.
            Random.Source = new System.Random(1);
            Application.isPlaying = false;
            QuitRequested = false;
        }

        private static void TypeLine(string rest)
        {
            string[] words = rest.Split(' ');
            int split = words.Length;
            while (split > 1 && Find(string.Join(" ", words, 0, split)) == null)
                split--;
            Type(string.Join(" ", words, 0, split), string.Join(" ", words, split, words.Length - split));
        }

        private static GameObject Target(string command, string path, bool interactable = false)
        {
            GameObject go = Find(path);
            string refusal = go == null ? "not found" : !go.activeInHierarchy ? "not active"
                : interactable && go.GetComponent<Selectable>() is Selectable s && !s.interactable ? "not interactable" : null;
            if (refusal != null)
                Out.WriteLine(command + " " + path + ": " + refusal);
            return refusal == null ? go : null;
        }

        private static PointerEventData Pointer() => new PointerEventData { position = new Vector2(Input.mousePosition.x, Input.mousePosition.y) };

        private static bool Deliver<T>(GameObject go, Action<T> action)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is T handler && !c.destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    any = true;
                    Engine.Call(() => action(handler));
                }
            }
            return any;
        }

        private static void Bubble<T>(GameObject go, Action<T> action)
        {
            for (Transform t = go.transform; t != null && !Deliver(t.gameObject, action); t = t.parent)
            {
            }
        }

        /// <summary>
        /// Sends the handler call to the target and to every ancestor on each call, because nothing
        /// records the last hovered object, while Unity sends enter and exit only to objects the
        /// pointer newly entered or left, up to their common ancestor.
        /// </summary>
        private static void Chain<T>(string command, string path, Action<T, PointerEventData> action)
        {
            PointerEventData data = Pointer();
            for (Transform t = Target(command, path)?.transform; t != null; t = t.parent)
                Deliver<T>(t.gameObject, h => action(h, data));
        }

        private static void Describe(GameObject go, string path, StringBuilder sb)
        {
            if (!go.activeInHierarchy)
                return;
            sb.Append(path);
            foreach (Component c in go.components)
                sb.Append(Describe(c));
            sb.Append('\n');
            foreach (Transform child in go.transform.children.ToArray())
                Describe(child.gameObject, path + "/" + child.name, sb);
        }

        private static string Alpha(Color color) => color.a < 1f ? FormattableString.Invariant($", alpha {color.a:0.##}") : "";

        private static string Describe(Component c)
        {
            string interactable = c is Selectable s && !s.interactable ? ", not interactable" : "";
            switch (c)
            {
                case Text text:
                    return " \"" + (text.text ?? "").Replace("\n", "\\n") + "\"";
                case InputField field:
                    return " InputField[" + field.text + "]" + (interactable.Length > 0 ? "(not interactable)" : "");
                case Button _:
                    return interactable.Length > 0 ? " Button(not interactable)" : " Button";
                case Toggle toggle:
                    return " Toggle(" + (toggle.isOn ? "on" : "off") + interactable + (Selectable.selected == toggle ? ", selected" : "") + ")";
                case Slider slider:
                    return " Slider(" + slider.value.ToString(CultureInfo.InvariantCulture) + interactable + ")";
                case Image image when image.sprite != null:
                    return " Image(" + image.sprite.name + Alpha(image.color) + ")";
                case RectTransform rect when rect.sized:
                    return FormattableString.Invariant($" height {rect.rect.height:0.#}");
                case Animation animation:
                    return FormattableString.Invariant($" at ({animation.transform.localPosition.x:0.#}, {animation.transform.localPosition.y:0.#})");
                case SpriteRenderer renderer when renderer.sprite != null:
                    return " Sprite(" + renderer.sprite.name + Alpha(renderer.color) + ")";
                case Animator animator when animator.CurrentStateName != null:
                    return " Animator(" + animator.CurrentStateName + ")";
            }
            for (System.Type t = c.GetType(); t != null; t = t.BaseType)
            {
                if (t.Name == "LevelObject")
                {
                    object state = null;
                    object hidden = null;
                    Engine.Call(() => state = c.GetType().GetProperty("CurrentStateName")?.GetValue(c));
                    Engine.Call(() => hidden = c.GetType().GetProperty("Hidden")?.GetValue(c));
                    return " LevelObject(" + state + (true.Equals(hidden) ? ", hidden" : "") + ")";
                }
            }
            return "";
        }
    }

    internal static class Engine
    {
        internal static bool Suspended;
        internal static bool MakingTemplate;
        internal static int Frame;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        private static readonly Dictionary<(System.Type, string), MethodInfo> Methods = new Dictionary<(System.Type, string), MethodInfo>();

        internal static Component CreateComponent(System.Type type, GameObject go)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (!go.template)
                Components.Add(c);
            return c;
        }

        internal static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.transform.parent is null && !go.destroyed)
                    yield return go;
            }
        }

        internal static GameObject FindPath(IEnumerable<GameObject> roots, string path)
        {
            string[] names = path.Split('/');
            GameObject found = Nth(roots, names[0]);
            for (int i = 1; i < names.Length && found != null; i++)
                found = Nth(found.transform.children.Select(c => c.gameObject), names[i]);
            return found;
        }

        // "Name#2": the second object of that name, in the order show lists them.
        private static GameObject Nth(IEnumerable<GameObject> objects, string name)
        {
            int hash = name.LastIndexOf('#');
            int n = hash > 0 && int.TryParse(name.Substring(hash + 1), out int k) && k > 0 ? k : 1;
            string plain = n > 1 || name.EndsWith("#1") ? name.Substring(0, hash) : name;
            return objects.Where(o => o.name == plain).Skip(n - 1).FirstOrDefault();
        }

        internal static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// A message method that returns IEnumerator, such as an IEnumerator Start, is only invoked
        /// here and the enumerator it returns is discarded, so its body never runs, while Unity
        /// runs such a Start as a coroutine.
        /// </summary>
        internal static void Send(Object target, string message)
        {
            System.Type type = target.GetType();
            if (!Methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (System.Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
                Methods[(type, message)] = method;
            }
            if (method != null)
                Call(() => method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null));
        }

        internal static void HierarchyChanged(GameObject go, bool was)
        {
            if (Suspended || go.template)
                return;
            bool now = go.activeInHierarchy;
            if (!was && now)
                Activate(go);
            else if (was && !now)
                Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                if (!c.destroyed)
                    Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (go.activeInHierarchy)
                    Activate(child.gameObject);
            }
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c.enabledFlag && !c.enabledState && !c.destroyed && c.go.activeInHierarchy)
            {
                c.enabledState = true;
                if (c is Behaviour)
                    Send(c, "OnEnable");
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                Disable(c);
            foreach (Transform child in go.transform.children.ToArray())
                Deactivate(child.gameObject);
        }

        private static void Disable(Component c)
        {
            if (c.enabledState)
            {
                c.enabledState = false;
                if (c is Behaviour)
                    Send(c, "OnDisable");
            }
            if (c is MonoBehaviour mb)
                Coroutines.StopAll(mb);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            // A Transform passed here is skipped silently, while Unity refuses to destroy a
            // Transform and logs an error.
            if (obj is GameObject go)
                DestroyNow(new[] { go });
            else if (obj is Component c && !(c is Transform))
            {
                Disable(c);
                if (c.awoken)
                    Send(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else if (!(obj is Component))
                obj.destroyed = true;
            Objects.RemoveAll(g => g.destroyed);
            Components.RemoveAll(c => c.destroyed);
        }

        // As a scene unloads: every object is disabled before any gets OnDestroy.
        internal static void DestroyNow(IEnumerable<GameObject> roots)
        {
            var all = new List<GameObject>();
            foreach (GameObject go in roots)
                Collect(go, all);
            foreach (GameObject g in all)
                Array.ForEach(g.components.ToArray(), Disable);
            foreach (Component c in all.SelectMany(g => g.components.ToArray()).Where(c => c.awoken))
                Send(c, "OnDestroy");
            foreach (GameObject g in all)
                g.destroyed = g.components.TrueForAll(c => c.destroyed = true);
            foreach (GameObject go in roots)
                go.transform.Attach(null);
            Objects.RemoveAll(g => g.destroyed);
            Components.RemoveAll(c => c.destroyed);
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, all);
        }

        /// <summary>
        /// One frame sends Start, then Update, then runs both coroutine passes, deferred destroys
        /// and scene loads. Unlike Unity's player loop, it sends no FixedUpdate, LateUpdate or
        /// OnGUI and does no rendering.
        /// </summary>
        internal static void RunFrame()
        {
            Frame++;
            Time.Advance(Host.Step);
            Input.SendMouseEvents();
            foreach (Component c in Components.ToArray())
            {
                if (!c.started && c.enabledState && !c.destroyed)
                {
                    c.started = true;
                    if (c is Behaviour)
                        Send(c, "Start");
                }
            }
            foreach (Component c in Components.ToArray())
            {
                if (c.started && c.enabledState && !c.destroyed && c is Behaviour)
                    Send(c, "Update");
            }
            Coroutines.Run(false);
            Coroutines.Run(true);
            while (PendingDestroy.Count > 0)
            {
                Object[] pending = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                Array.ForEach(pending, DestroyNow);
            }
            SceneManager.ProcessLoads();
            Input.EndFrame();
        }

        // What is left (made while the last scene was unloaded) is gone too, so no singleton outlives the run.
        internal static void Reset()
        {
            Objects.ForEach(go => go.destroyed = true);
            Components.ForEach(c => c.destroyed = true);
            Objects.Clear();
            Components.Clear();
            PendingDestroy.Clear();
            Frame = 0;
        }
    }
}
