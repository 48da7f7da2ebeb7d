// Stand-in for Unity's serializer rules (Unity engine): which fields of a type are serialized, shared by Instantiate, the JSON loader and JsonUtility.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField]/[SerializeReference] instance fields, not [NonSerialized], readonly or const, of a serializable type; base class fields first.</summary>
        public static FieldInfo[] Fields(Type type)
        {
            lock (cache)
            {
                if (cache.TryGetValue(type, out FieldInfo[] found)) return found;
                var levels = new List<List<FieldInfo>>();
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    var level = new List<FieldInfo>();
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.IsDefined(typeof(SerializeReference), false)) continue;
                        if (!IsSerializable(f.FieldType)) continue;
                        level.Add(f);
                    }
                    levels.Insert(0, level);
                }
                var all = new List<FieldInfo>();
                foreach (var level in levels) all.AddRange(level);
                return cache[type] = all.ToArray();
            }
        }

        public static FieldInfo Field(Type type, string name) => Array.Find(Fields(type), f => f.Name == name);

        public static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        public static bool IsSerializable(Type t)
        {
            Type element = ElementType(t);
            if (element != null) return ElementType(element) == null && IsSerializable(element);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t)) return false;
            // [Serializable] classes and structs of the game and the engine (not .NET's own collections).
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        /// <summary>A UnityEngine.Object, or a list or array of them (JsonUtility leaves these out).</summary>
        public static bool IsObjectReference(Type t)
        {
            Type element = ElementType(t);
            return typeof(Object).IsAssignableFrom(element ?? t);
        }
    }
}
