// Stand-in for Unity's Input and KeyCode: the mouse and keys that the host sets for one frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class Input
    {
        internal static bool mouseDown;
        internal static bool mouseUp;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly List<GameObject> pressed = new List<GameObject>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 ever reports a press in this stub, unlike Unity, which also reports
        /// buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        // OnMouseUp goes to the behaviours on the colliders that the button went down on.
        internal static void SendMouseEvents()
        {
            if (mouseDown)
            {
                pressed.Clear();
                foreach (RaycastHit2D hit in Physics2D.RaycastAll(new Vector2(mousePosition.x, mousePosition.y), Vector2.zero, 0f))
                    pressed.Add(hit.collider.gameObject);
            }
            if (mouseUp)
            {
                foreach (Component c in pressed.SelectMany(go => go.components).ToArray())
                {
                    if (c is MonoBehaviour b && !c.destroyed && b.isActiveAndEnabled)
                        Engine.Send(c, "OnMouseUp");
                }
                pressed.Clear();
            }
        }

        internal static void EndFrame()
        {
            mouseDown = false;
            mouseUp = false;
            keysDown.Clear();
        }
    }
}
