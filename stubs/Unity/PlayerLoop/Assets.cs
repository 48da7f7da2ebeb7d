// Stand-in for Unity's asset loading and Instantiate (Unity engine): Resources/*.json prefabs, assets and scene lists, and deep copies of object trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    /// <summary>
    /// Prefab JSON: {"name", "active", "components": {"TypeName": {field: value}}, "children": [...]}, a child
    /// {"prefab": "path", "name": ...} is a nested copy. Values: "@path" a Resources asset, "#A/B" an object of
    /// this prefab (or of the scene list) by name path, UnityEvents ["#path:TypeName.Method"]. Other JSON is a
    /// ScriptableObject asset of the asked type or of its "$type".
    /// </summary>
    internal static class Assets
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        sealed class Context
        {
            public GameObject root;               // prefab: "#" is this object
            public List<GameObject> sceneRoots;   // scene list: "#A" is the root named A
            public readonly List<(object target, JObject fields)> pending = new List<(object, JObject)>();

            public void Apply()
            {
                foreach (var (target, fields) in pending) SetFields(target, fields, this);
            }
        }

        internal static void Reset()
        {
            foreach (Object o in cache.Values)
            {
                if (o is GameObject go) Engine.MarkDestroyed(go);
                else o.destroyed = true;
            }
            cache.Clear();
        }

        static string LastPart(string path) => path.Substring(path.LastIndexOf('/') + 1);

        static Object As(Object o, Type type)
        {
            if (o == null || type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        /// <summary>
        /// Assets come from Resources/&lt;path&gt;.json under the program's base directory and are
        /// cached by path, unlike Unity, which reads its built asset data. A Sprite, AudioClip or
        /// AudioMixerGroup is an empty placeholder named after the last part of the path, and it is
        /// returned even when no such asset exists. Unity's Resources.Load gives null for a missing
        /// asset.
        /// </summary>
        internal static Object Load(string path, Type type)
        {
            if (cache.TryGetValue(path, out Object cached)) return As(cached, type);
            if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(AudioMixerGroup))
            {
                var placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = LastPart(path);
                return cache[path] = placeholder;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                Debug.LogWarning("Resources.Load: nothing at " + path);
                return null;
            }
            JToken json = JToken.Parse(File.ReadAllText(file));
            if (!(json is JObject j))
            {
                Debug.LogWarning("Resources.Load: " + path + " is a scene list, not an asset");
                return null;
            }
            if (j["components"] != null || j["children"] != null || j["prefab"] != null)
            {
                var ctx = new Context();
                ctx.root = BuildObject(j, null, ctx, LastPart(path));
                cache[path] = ctx.root;
                ctx.Apply();
                return As(ctx.root, type);
            }
            Type assetType = type;
            if (j["$type"] != null) assetType = FindType((string)j["$type"], typeof(ScriptableObject));
            if (assetType == null || assetType.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(assetType))
            {
                Debug.LogWarning("Resources.Load: no ScriptableObject type for " + path);
                return null;
            }
            ScriptableObject asset = ScriptableObject.CreateInstance(assetType);
            asset.name = LastPart(path);
            cache[path] = asset;
            SetFields(asset, j, new Context());
            return As(asset, type);
        }

        /// <summary>The root objects of Scenes/&lt;name&gt;, built but not yet in the scene.</summary>
        internal static List<GameObject> BuildScene(string name)
        {
            var ctx = new Context { sceneRoots = new List<GameObject>() };
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Scenes", name + ".json");
            if (!File.Exists(file))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no Resources/Scenes/" + name + ".json");
                return ctx.sceneRoots;
            }
            foreach (JObject j in JArray.Parse(File.ReadAllText(file)))
                ctx.sceneRoots.Add(BuildObject(j, null, ctx, "GameObject"));
            ctx.Apply();
            return ctx.sceneRoots;
        }

        static GameObject BuildObject(JObject j, Transform parent, Context ctx, string defaultName)
        {
            GameObject go = null;
            string prefab = (string)j["prefab"];
            if (prefab != null)
            {
                if (Load(prefab, typeof(GameObject)) is GameObject template) go = CopyTree(template, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
                else Debug.LogWarning("Nested prefab not found: " + prefab);
            }
            go ??= new GameObject(defaultName, false);
            if (j["name"] != null) go.name = (string)j["name"];
            if (j["active"] != null) go.activeSelfValue = (bool)j["active"];
            if (parent != null) go.transform.SetParentRaw(parent);
            if (j["components"] is JObject components)
                foreach (JProperty p in components.Properties())
                {
                    Component target;
                    if (p.Name == "RectTransform" || p.Name == "Transform") target = go.transform;
                    else
                    {
                        Type t = FindType(p.Name, typeof(Component));
                        if (t == null)
                        {
                            Debug.LogWarning("No component type named " + p.Name + " (on " + go.name + ")");
                            continue;
                        }
                        target = go.GetComponent(t) ?? go.AddComponent(t);
                    }
                    if (p.Value is JObject fields) ctx.pending.Add((target, fields));
                }
            if (j["children"] is JArray children)
                foreach (JObject child in children) BuildObject(child, go.transform, ctx, "GameObject");
            return go;
        }

        /// <summary>Serialized fields by name, else a public settable property (the engine's own components).</summary>
        static void SetFields(object target, JObject fields, Context ctx)
        {
            Type type = target.GetType();
            foreach (JProperty p in fields.Properties())
            {
                if (p.Name == "$type") continue;
                FieldInfo f = Serialization.Field(type, p.Name);
                if (f != null)
                {
                    f.SetValue(target, Convert(p.Value, f.FieldType, ctx));
                    continue;
                }
                PropertyInfo prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (prop != null && prop.CanWrite)
                {
                    prop.SetValue(target, Convert(p.Value, prop.PropertyType, ctx));
                    continue;
                }
                Debug.LogWarning(type.Name + " has no serialized field " + p.Name);
            }
        }

        static float F(JArray a, int i, float otherwise) => i < a.Count ? (float)a[i] : otherwise;

        static object Convert(JToken token, Type type, Context ctx)
        {
            if (token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) return Reference((string)token, type, ctx);
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)Activator.CreateInstance(type, true);
                foreach (JToken call in (JArray)token) AddPersistent(ev, (string)call, ctx);
                return ev;
            }
            if (token is JArray a)
            {
                if (type == typeof(Vector2)) return new Vector2(F(a, 0, 0), F(a, 1, 0));
                if (type == typeof(Vector3)) return new Vector3(F(a, 0, 0), F(a, 1, 0), F(a, 2, 0));
                if (type == typeof(Color)) return new Color(F(a, 0, 0), F(a, 1, 0), F(a, 2, 0), F(a, 3, 1));
                if (type == typeof(Quaternion)) return new Quaternion(F(a, 0, 0), F(a, 1, 0), F(a, 2, 0), F(a, 3, 1));
                Type element = Serialization.ElementType(type);
                if (element != null)
                {
                    if (type.IsArray)
                    {
                        Array array = Array.CreateInstance(element, a.Count);
                        for (int i = 0; i < a.Count; i++) array.SetValue(Convert(a[i], element, ctx), i);
                        return array;
                    }
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (JToken item in a) list.Add(Convert(item, element, ctx));
                    return list;
                }
            }
            if (type.IsEnum) return token.Type == JTokenType.String ? Enum.Parse(type, (string)token) : Enum.ToObject(type, (long)token);
            if (token is JObject o)
            {
                object instance = Activator.CreateInstance(type, true);
                SetFields(instance, o, ctx);
                return instance;
            }
            return token.ToObject(type);
        }

        /// <summary>"@path": a Resources asset; "#A/B": the object by name path, or its component of the asked type.</summary>
        static Object Reference(string s, Type type, Context ctx)
        {
            if (s != null && s.StartsWith("@")) return Load(s.Substring(1), type);
            if (s != null && s.StartsWith("#"))
            {
                GameObject go = Find(s, ctx);
                Object target = go == null ? null : As(go, type);
                if (target == null) Debug.LogWarning("Reference not found: " + s + " as " + type.Name);
                return target;
            }
            Debug.LogWarning("Not a reference: " + s);
            return null;
        }

        static GameObject Find(string path, Context ctx)
        {
            string[] names = path.Substring(1).Split('/', StringSplitOptions.RemoveEmptyEntries);
            GameObject go = ctx.root;
            int i = 0;
            if (ctx.sceneRoots != null)
            {
                if (names.Length == 0) return null;
                go = ctx.sceneRoots.Find(r => r.name == names[0]);
                i = 1;
            }
            for (; go != null && i < names.Length; i++)
            {
                string n = names[i];
                go = go.transform.children.Find(c => c.name == n)?.gameObject;
            }
            return go;
        }

        /// <summary>"#path:TypeName.Method" (TypeName may be GameObject).</summary>
        static void AddPersistent(UnityEventBase ev, string call, Context ctx)
        {
            int colon = call.LastIndexOf(':'), dot = call.LastIndexOf('.');
            if (colon < 0 || dot < colon)
            {
                Debug.LogWarning("Not a persistent listener: " + call);
                return;
            }
            GameObject go = Find(call.Substring(0, colon), ctx);
            string typeName = call.Substring(colon + 1, dot - colon - 1);
            Type type = typeName == "GameObject" ? typeof(GameObject) : FindType(typeName, typeof(Component));
            Object target = go == null || type == null ? null : As(go, type);
            if (target == null) Debug.LogWarning("Persistent listener target not found: " + call);
            else ev.AddPersistent(target, call.Substring(dot + 1));
        }

        /// <summary>A type by simple name in the loaded assemblies (the game's Assembly-CSharp first).</summary>
        internal static Type FindType(string name, Type baseType)
        {
            string key = baseType.Name + ":" + name;
            lock (types)
            {
                if (types.TryGetValue(key, out Type found)) return found;
                found = Search(name, baseType);
                if (found == null)
                {
                    try { Assembly.Load("Assembly-CSharp"); }
                    catch (Exception) { }
                    found = Search(name, baseType);
                }
                if (found != null) types[key] = found;
                return found;
            }
        }

        static Type Search(string name, Type baseType)
        {
            Type best = null;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic) continue;
                Type[] all;
                try { all = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { all = e.Types; }
                foreach (Type t in all)
                {
                    if (t == null || t.Name != name || t.IsAbstract || !baseType.IsAssignableFrom(t)) continue;
                    if (assembly.GetName().Name == "Assembly-CSharp") return t;
                    best ??= t;
                }
            }
            return best;
        }

        #region Instantiate

        internal static Object InstantiateObject(Object original, Transform parent, Vector3? position)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                GameObject source = original as GameObject ?? ((Component)original).gameObject;
                GameObject copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                bool inScene = parent == null || parent.gameObject.inScene;
                if (inScene) Engine.Register(copy);
                copy.transform.SetParentRaw(parent);
                if (position.HasValue) copy.transform.position = position.Value;
                if (inScene && copy.activeInHierarchy) Engine.Activate(copy);
                return map[original];
            }
            var clone = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, clone, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
            clone.name = original.name + "(Clone)";
            return clone;
        }

        /// <summary>A copy of the tree outside the scene: serialized fields copied, references inside the tree mapped to the copies.</summary>
        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CopyObjects(source, null, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            return copy;
        }

        static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name, false) { activeSelfValue = source.activeSelfValue };
            map[source] = go;
            foreach (Component c in source.components)
            {
                if (c.destroyed) continue;
                Component to = c is Transform ? go.transform : go.AddComponent(c.GetType());
                map[c] = to;
                pairs.Add((c, to));
            }
            if (parent != null) go.transform.SetParentRaw(parent);
            foreach (Transform child in source.transform.children) CopyObjects(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Serialization.Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null)
                return typeof(UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract ? Activator.CreateInstance(type, true) : null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is UnityEventBase ev) return ev.CopyWith(t => t != null && map.TryGetValue(t, out Object m) ? m : t);
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            if (value is Array array)
            {
                Type element = t.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), element, map), i);
                return copy;
            }
            Type listElement = Serialization.ElementType(t);
            if (listElement != null)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, listElement, map));
                return copy;
            }
            object instance = Activator.CreateInstance(t, true);
            CopyFields(value, instance, map);
            return instance;
        }

        #endregion
    }
}
