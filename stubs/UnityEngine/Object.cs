// Stand-in for Unity's Object: names, the null of destroyed objects, Destroy, DontDestroyOnLoad, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public string name
        {
            // Reading the name of a destroyed object still returns the stored name here, while
            // Unity throws MissingReferenceException.
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) { _name = value; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed;
            bool yNull = y is null || y.destroyed;
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => exists != null;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj)
        {
            if (!(obj is null) && !Engine.PendingDestroy.Contains(obj))
                Engine.PendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null)
                return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.scene = SceneManagement.SceneManager.DontDestroyScene;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Only components are searched here, so FindObjectsOfType&lt;GameObject&gt;() returns an
        /// empty array, while Unity returns every active GameObject.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Components.Where(c => !c.destroyed && c.gameObject.activeInHierarchy).OfType<T>().ToArray();
        }
    }

    internal static class Cloner
    {
        private static readonly object Skip = new object();

        internal static Object Clone(Object original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)original).gameObject;
                bool suspended = Engine.Suspended, making = Engine.MakingTemplate;
                Engine.Suspended = true;
                Engine.MakingTemplate = false;
                GameObject root;
                try
                {
                    root = CopyTree(source, null, map);
                    foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                    {
                        if (pair.Key is Component c && !(c is Transform))
                            CopyFields(c, pair.Value, map);
                    }
                }
                finally
                {
                    Engine.Suspended = suspended;
                    Engine.MakingTemplate = making;
                }
                root.name = source.name + "(Clone)";
                if (!Engine.Suspended)
                    Engine.Activate(root);
                return (Object)map[original];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject)
            {
                Engine.Send(copy, "Awake");
                Engine.Send(copy, "OnEnable");
            }
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            if (source.transform is RectTransform)
                go.AddComponent(typeof(RectTransform));
            go.transform.CopyFrom(source.transform);
            go.activeSelfFlag = source.activeSelfFlag;
            go.transform.Attach(parent);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component copy = Engine.CreateComponent(c.GetType(), go);
                    copy.enabledFlag = c.enabledFlag;
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); !Loader.IsEngineBase(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (engine ? !f.IsNotSerialized : Loader.IsSerialized(f))
                    {
                        object value = CopyValue(f.GetValue(source), map);
                        if (value != Skip)
                            f.SetValue(target, value);
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is UnityEventBase e)
                return Loader.CloneEvent(e, x => map.TryGetValue(x, out object mapped) ? mapped : x);
            Type t = value.GetType();
            if (t.IsValueType || value is string)
                return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyOrShare(array.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    copy.Add(CopyOrShare(item, map));
                return copy;
            }
            if (Loader.IsSerializableClass(t))
            {
                object copy = Loader.NewSerialized(t);
                CopyFields(value, copy, map);
                return copy;
            }
            return Skip;
        }

        private static object CopyOrShare(object value, Dictionary<object, object> map)
        {
            object copy = CopyValue(value, map);
            return copy == Skip ? value : copy;
        }
    }
}
