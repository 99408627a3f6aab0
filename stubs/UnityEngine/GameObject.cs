// Stand-in for Unity's GameObject: a named node with a Transform, components and an active flag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool template;
        internal Scene scene;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            template = Engine.MakingTemplate;
            if (!template)
            {
                scene = SceneManager.GetActiveScene();
                Engine.Objects.Add(this);
            }
            transform = (Transform)Engine.CreateComponent(typeof(Transform), this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform { get; private set; }

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy => !template && ActiveChain;

        internal bool ActiveChain => activeSelfFlag && !destroyed && (transform.parent is null || transform.parent.gameObject.ActiveChain);

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
                return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            Engine.HierarchyChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform))
                {
                    transform = transform.ReplaceWithRect();
                    components[0] = transform;
                }
                return transform;
            }
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type of each RequireComponent is added here. Unity also adds the
                // types in m_Type1 and m_Type2.
                if (GetComponent(r.m_Type0) == null)
                    AddComponent(r.m_Type0);
            }
            Component c = Engine.CreateComponent(componentType, this);
            if (!Engine.Suspended && activeInHierarchy)
                Engine.Wake(c);
            return c;
        }

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component GetComponentInChildren(Type type) => InChildren(false).FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>(bool includeInactive = false) => InChildren(includeInactive).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(includeInactive).OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.ActiveChain && t.gameObject.GetComponent<T>() is T found)
                    return found;
            }
            return default(T);
        }

        private IEnumerable<Component> InChildren(bool includeInactive)
        {
            if (!includeInactive && !ActiveChain)
                yield break;
            foreach (Component c in components.ToArray())
                yield return c;
            foreach (Transform child in transform.children.ToArray())
            {
                foreach (Component c in child.gameObject.InChildren(includeInactive))
                    yield return c;
            }
        }
    }
}
