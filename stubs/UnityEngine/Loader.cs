// Stand-in for Unity's deserialisation: builds scenes, prefabs and assets from their JSON files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Loader
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        private static readonly Dictionary<(Type, string), Object> Placeholders = new Dictionary<(Type, string), Object>();
        private static Dictionary<string, Type> types;

        private class Context
        {
            public string File;
            public List<GameObject> Roots = new List<GameObject>();
            public List<(object target, JsonElement fields, string where)> Pending = new List<(object, JsonElement, string)>();
        }

        internal static List<GameObject> LoadObjects(string file, bool template) => Load(file, template, null);

        internal static void LoadResource(string file, string name, Action<Object> store) => Load(file, true, store, name);

        private static List<GameObject> Load(string file, bool template, Action<Object> store, string assetName = null)
        {
            var ctx = new Context { File = file };
            using JsonDocument doc = Parse(file);
            if (doc == null)
                return ctx.Roots;
            if (!doc.RootElement.TryGetProperty("objects", out JsonElement objects))
            {
                CreateAsset(doc.RootElement, assetName, store, ctx);
                return ctx.Roots;
            }
            bool suspended = Engine.Suspended, making = Engine.MakingTemplate;
            Engine.Suspended = true;
            Engine.MakingTemplate = template;
            try
            {
                foreach (JsonElement obj in objects.EnumerateArray())
                    ctx.Roots.Add(CreateObject(obj, null, "", ctx));
                store?.Invoke(ctx.Roots.FirstOrDefault());
                foreach (var pending in ctx.Pending)
                    SetFields(pending.target, pending.fields, pending.where, ctx);
            }
            finally
            {
                Engine.Suspended = suspended;
                Engine.MakingTemplate = making;
            }
            return ctx.Roots;
        }

        private static JsonDocument Parse(string file)
        {
            try
            {
                return JsonDocument.Parse(File.ReadAllText(file), Options);
            }
            catch (JsonException e)
            {
                Debug.LogError(Path.GetFileName(file) + ": " + e.Message);
                return null;
            }
        }

        private static void Error(Context ctx, string message)
        {
            Debug.LogError(Path.GetFileName(ctx.File) + ": " + message);
        }

        private static GameObject CreateObject(JsonElement obj, Transform parent, string parentPath, Context ctx)
        {
            string name = obj.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject";
            string path = parentPath.Length == 0 ? name : parentPath + "/" + name;
            var go = new GameObject(name);
            go.transform.Attach(parent);
            if (obj.TryGetProperty("active", out JsonElement active))
                go.activeSelfFlag = active.GetBoolean();
            if (obj.TryGetProperty("position", out JsonElement position))
                go.transform.localPosition = (Vector3)Convert(position, typeof(Vector3), null, ctx, path);
            var claimed = new HashSet<Component>();
            if (obj.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement comp in components.EnumerateArray())
                {
                    string typeName = comp.GetProperty("type").GetString();
                    Type type = FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Error(ctx, "unknown component type '" + typeName + "' on " + path);
                        continue;
                    }
                    // A listed type already on the object, such as its Transform or one added
                    // through RequireComponent, is reused rather than added again, with each
                    // existing component used at most once. Unity instead gives every component in
                    // its files its own ID.
                    Component c = go.components.Find(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
                    claimed.Add(c);
                    if (comp.TryGetProperty("enabled", out JsonElement enabled))
                        c.enabledFlag = enabled.GetBoolean();
                    if (comp.TryGetProperty("fields", out JsonElement fields))
                        ctx.Pending.Add((c, fields, path + ":" + typeName));
                }
            }
            if (obj.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                    CreateObject(child, go.transform, path, ctx);
            }
            return go;
        }

        private static ScriptableObject CreateAsset(JsonElement e, string name, Action<Object> store, Context ctx)
        {
            string typeName = e.GetProperty("type").GetString();
            Type type = FindType(typeName);
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Error(ctx, "unknown asset type '" + typeName + "'");
                return null;
            }
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : name;
            store?.Invoke(asset);
            if (e.TryGetProperty("fields", out JsonElement fields))
                SetFields(asset, fields, asset.name + ":" + typeName, ctx);
            Engine.Send(asset, "Awake");
            Engine.Send(asset, "OnEnable");
            return asset;
        }

        private static void SetFields(object target, JsonElement fields, string where, Context ctx)
        {
            foreach (JsonProperty prop in fields.EnumerateObject())
            {
                try
                {
                    MemberInfo member = FindMember(target.GetType(), prop.Name);
                    if (member is FieldInfo f)
                        f.SetValue(target, Convert(prop.Value, f.FieldType, f.GetValue(target), ctx, where + "." + prop.Name));
                    else if (member is PropertyInfo p)
                        p.SetValue(target, Convert(prop.Value, p.PropertyType, p.CanRead ? p.GetValue(target) : null, ctx, where + "." + prop.Name));
                    else
                        Error(ctx, where + " has no field '" + prop.Name + "'");
                }
                catch (Exception e)
                {
                    Error(ctx, where + "." + prop.Name + ": " + e.Message);
                }
            }
        }

        internal static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && ((f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), false));
        }

        internal static bool IsSerializableClass(Type t)
        {
            return !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System");
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            string upper = char.ToUpperInvariant(name[0]) + name.Substring(1);
            for (Type t = type; !IsEngineBase(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (engine ? f.Name == name || f.Name == "m_" + upper || f.Name == "_" + name || f.Name == "<" + name + ">k__BackingField"
                        : IsSerialized(f) && (f.Name == name || f.GetCustomAttributes<Serialization.FormerlySerializedAsAttribute>().Any(a => a.oldName == name)))
                    {
                        return f;
                    }
                }
            }
            // Public writable properties of engine types can also be set from the file, which
            // Unity's field serializer does not do. Game types take fields only.
            PropertyInfo p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            return p != null && p.CanWrite && p.DeclaringType.Assembly == typeof(Object).Assembly ? p : null;
        }

        private static object Convert(JsonElement v, Type t, object current, Context ctx, string where)
        {
            if (v.ValueKind == JsonValueKind.Null)
                return null;
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                var ev = (UnityEventBase)(current ?? Activator.CreateInstance(t, true));
                foreach (JsonElement call in v.EnumerateArray())
                    AddCall(ev, call.GetString(), ctx, where);
                return ev;
            }
            if (t == typeof(string))
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool))
                return v.GetBoolean();
            if (t.IsEnum)
                return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt64()) : Enum.Parse(t, v.GetString());
            if (t.IsPrimitive)
                return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Rect))
            {
                float[] a = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                float At(int i, float otherwise) => i < a.Length ? a[i] : otherwise;
                if (t == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (t == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                // Missing items read as 0, and a colour given three numbers gets alpha 1.
                if (t == typeof(Color)) return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
                return new Rect(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
            }
            if (typeof(Object).IsAssignableFrom(t))
                return v.ValueKind == JsonValueKind.Object ? CreateAsset(v, "", null, ctx) : Reference(v.GetString(), t, ctx, where);
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = v.EnumerateArray().Select(x => Convert(x, element, null, ctx, where)).ToList();
                IList list = t.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    if (t.IsArray)
                        list[i] = items[i];
                    else
                        list.Add(items[i]);
                }
                return list;
            }
            object obj = current ?? NewSerialized(t);
            SetFields(obj, v, where, ctx);
            return obj;
        }

        // Like Unity's serializer, a class without a parameterless constructor is made without calling one.
        internal static object NewSerialized(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        private static Object Reference(string s, Type t, Context ctx, string where)
        {
            if (s.StartsWith("@"))
            {
                Object asset = Resources.Load(s.Substring(1), t);
                int slash = s.LastIndexOf('/');
                // "@Asset/Sub": an asset held inside another asset's file (a sub-asset), found by its name.
                if (asset == null && slash > 1 && Resources.Load(s.Substring(1, slash - 1), typeof(Object)) is Object holder)
                    asset = SubAssets(holder).FirstOrDefault(x => x.name == s.Substring(slash + 1) && t.IsInstanceOfType(x));
                if (asset == null)
                    Error(ctx, where + ": no resource '" + s.Substring(1) + "' of type " + t.Name);
                return asset;
            }
            if (s.StartsWith("#"))
            {
                string path = s.Substring(1), typeName = null;
                int colon = path.LastIndexOf(':');
                if (colon >= 0)
                {
                    typeName = path.Substring(colon + 1);
                    path = path.Substring(0, colon);
                }
                // Objects are found by their name path among this file's roots, while Unity links
                // objects by their file IDs.
                GameObject go = Engine.FindPath(ctx.Roots, path);
                Type wanted = typeName == null ? t : FindType(typeName);
                Object found = go == null || wanted == null ? null
                    : wanted == typeof(GameObject) || wanted == typeof(Object) ? go
                    : typeof(Component).IsAssignableFrom(wanted) ? go.GetComponent(wanted) : null;
                if (found == null)
                    Error(ctx, where + ": no " + (typeName ?? t.Name) + " at '" + s + "'");
                return found;
            }
            if (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(t) || t.IsAbstract && t != typeof(Texture))
            {
                Error(ctx, where + ": '" + s + "' is not a reference (@Name or #Path)");
                return null;
            }
            // Other asset types are not loaded. The string names a shared placeholder kept per
            // type and name, so the same string always gives the same object, and a Texture field
            // gets a 1x1 Texture2D. Unity loads the actual asset.
            Type make = t == typeof(Texture) ? typeof(Texture2D) : t;
            if (!Placeholders.TryGetValue((make, s), out Object art))
            {
                art = make == typeof(Texture2D) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(make);
                art.name = s;
                Placeholders[(make, s)] = art;
            }
            return art;
        }

        private static IEnumerable<Object> SubAssets(object holder)
        {
            foreach (FieldInfo f in holder.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object value = f.GetValue(holder);
                foreach (object item in value is IList list ? list : new[] { value })
                {
                    if (item is ScriptableObject sub)
                        yield return sub;
                }
            }
        }

        private static void AddCall(UnityEventBase ev, string spec, Context ctx, string where)
        {
            string s = spec, arg = null;
            int open = s.IndexOf('(');
            if (open >= 0)
            {
                arg = s.Substring(open + 1, s.LastIndexOf(')') - open - 1);
                s = s.Substring(0, open);
            }
            int dot = s.LastIndexOf('.');
            int colon = dot < 0 ? -1 : s.LastIndexOf(':', dot);
            // Calls are written as text in the form #Path:Type.Method(arg). For example,
            // #Canvas/Button:Menu.Open(2) finds the Menu component on Canvas/Button and calls Open
            // with 2. Unity stores the target and method of a persistent call by object ID and
            // method name.
            if (!s.StartsWith("#") || colon < 0)
            {
                Error(ctx, where + ": bad call '" + spec + "' (#Path:Type.Method)");
                return;
            }
            string typeName = s.Substring(colon + 1, dot - colon - 1), methodName = s.Substring(dot + 1);
            GameObject go = Engine.FindPath(ctx.Roots, s.Substring(1, colon - 1));
            Type type = typeName == "GameObject" ? typeof(GameObject) : FindType(typeName);
            Object target = go == null || type == null ? null : type == typeof(GameObject) ? go : go.GetComponent(type);
            MethodInfo method = target == null ? null : FindMethod(target.GetType(), methodName, arg != null);
            if (method == null)
            {
                Error(ctx, where + ": no method for '" + spec + "'");
                return;
            }
            ParameterInfo[] ps = method.GetParameters();
            object[] args = ps.Length == 0 ? new object[0] : arg == null ? null : new[] { ConvertArg(arg, ps[0].ParameterType, ctx, where) };
            ev.AddPersistentCall(target, method, args);
        }

        private static object ConvertArg(string arg, Type t, Context ctx, string where)
        {
            if (t == typeof(string)) return arg.Length > 1 && arg[0] == '"' && arg[arg.Length - 1] == '"' ? arg.Substring(1, arg.Length - 2) : arg;
            if (t == typeof(bool)) return bool.Parse(arg);
            if (t.IsEnum) return Enum.Parse(t, arg);
            if (t.IsPrimitive) return System.Convert.ChangeType(double.Parse(arg, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            return Reference(arg, t, ctx, where);
        }

        private static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            foreach (int count in withArg ? new[] { 1 } : new[] { 0, 1 })
            {
                for (Type t = type; t != null; t = t.BaseType)
                {
                    MethodInfo m = t.GetMethods(Declared).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
                    if (m != null)
                        return m;
                }
            }
            return null;
        }

        internal static UnityEventBase CloneEvent(UnityEventBase ev, Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(ev.GetType(), true);
            foreach (UnityEventBase.PersistentCall call in ev.PersistentCalls)
            {
                if (call.call != null)
                    copy.AddPersistentCall(call.call);
                else
                    copy.AddPersistentCall((Object)remap(call.target), call.method, call.arguments?.Select(a => a == null ? null : remap(a)).ToArray());
            }
            return copy;
        }

        internal static Type FindType(string name)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                try
                {
                    Assembly.Load("Assembly-CSharp");
                }
                catch (IOException)
                {
                }
                Assembly engine = typeof(Object).Assembly;
                IEnumerable<Assembly> assemblies = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a != engine && a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                    .OrderBy(a => a.GetName().Name == "Assembly-CSharp" ? 0 : 1)
                    .Append(engine);
                foreach (Assembly a in assemblies)
                {
                    foreach (Type type in a.GetTypes().Where(x => typeof(Object).IsAssignableFrom(x)))
                    {
                        // Types are keyed by short and full name, and the first one registered
                        // wins. Since Assembly-CSharp comes first and the engine last, a game type
                        // sharing a short name with an engine type takes that name. Unity finds
                        // scripts by asset GUID.
                        types.TryAdd(type.Name, type);
                        types.TryAdd(type.FullName, type);
                    }
                }
            }
            return types.TryGetValue(name, out Type found) ? found : null;
        }

        internal static void Reset()
        {
            types = null;
            Placeholders.Clear();
        }
    }
}
