// Stand-in for UnityEngine.JsonUtility (Unity engine): public and [SerializeField] fields only, handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Fields as Unity serializes them (public or [SerializeField], [Serializable] classes, lists and arrays),
    /// not properties; references to UnityEngine objects are left out.
    /// </summary>
    public static class JsonUtility
    {
        sealed class FieldsOnlyResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var list = new List<JsonProperty>();
                foreach (FieldInfo f in Serialization.Fields(type))
                {
                    if (Serialization.IsObjectReference(f.FieldType)) continue;
                    JsonProperty p = CreateProperty(f, memberSerialization);
                    p.Readable = p.Writable = true;
                    list.Add(p);
                }
                return list;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnlyResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        /// <summary>Keeps the object and sets only the fields found in the text.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);
    }
}
