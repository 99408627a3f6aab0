// Stand-in for Unity's Component, Behaviour and MonoBehaviour: parts of a GameObject that get messages and coroutines.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool enabledFlag = true;
        internal bool awoken;
        internal bool started;
        internal bool enabledState;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        internal override string GetName() => go.name;
        internal override void SetName(string value) { go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                if (Engine.Suspended || !awoken || destroyed)
                    return;
                if (value && go.activeInHierarchy)
                {
                    enabledState = true;
                    Engine.Send(this, "OnEnable");
                }
                else if (!value && enabledState)
                {
                    enabledState = false;
                    Engine.Send(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => enabledFlag && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Only the IEnumerator overload exists here, while Unity can also start a coroutine by
        /// method name.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        /// <summary>
        /// Only the Coroutine overload exists here, while Unity can also stop a coroutine by
        /// IEnumerator or by method name.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }
    }
}
