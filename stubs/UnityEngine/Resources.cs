// Stand-in for Unity's Resources and ScriptableObject: assets and prefabs are JSON files under Assets/Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            Engine.Send(asset, "Awake");
            Engine.Send(asset, "OnEnable");
            return asset;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        internal static Object Load(string path, Type type)
        {
            Object loaded = Load(path);
            if (loaded is GameObject root && type != typeof(GameObject) && typeof(Component).IsAssignableFrom(type))
                return root.GetComponent(type);
            return type.IsInstanceOfType(loaded) ? loaded : null;
        }

        private static Object Load(string path)
        {
            if (Cache.TryGetValue(path, out Object cached))
                return cached;
            string file = Path.Combine(Application.dataPath, "Resources", path + ".json");
            Cache[path] = null;
            if (File.Exists(file))
                Loader.LoadResource(file, Path.GetFileName(path), loaded => Cache[path] = loaded);
            return Cache[path];
        }
    }
}
