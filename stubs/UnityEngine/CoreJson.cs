// Stand-in for the game engine's JsonUtility (UnityEngine): public and [SerializeField] fields, nested [Serializable], arrays/lists, enums as numbers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var f0)) return f0;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                 && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) chain.Insert(0, t);
            var list = new List<FieldInfo>();
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Cloner.IsSerializableType(f.FieldType, 0))
                        list.Add(f);
            return cache[type] = list.ToArray();
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    var t = obj.GetType();
                    if (t.IsPrimitive || obj is string || t.IsArray || obj is IList) { w.WriteStartObject(); w.WriteEndObject(); }
                    else WriteObject(w, obj, 0);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (var f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type type, int depth)
        {
            if (type == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (type == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (type.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (type == typeof(float)) { float f = (float)v; if (float.IsNaN(f) || float.IsInfinity(f)) w.WriteNumberValue(0); else w.WriteNumberValue(f); return; }
            if (type == typeof(double)) { double d = (double)v; if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNumberValue(0); else w.WriteNumberValue(d); return; }
            if (type == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
            if (type.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            if (typeof(Object).IsAssignableFrom(type))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
                return;
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null) foreach (var e in (IEnumerable)v) WriteValue(w, e, et, depth + 1);
                w.WriteEndArray();
                return;
            }
            if (depth > 10) { w.WriteStartObject(); w.WriteEndObject(); return; }
            WriteObject(w, v ?? New(type), depth + 1);
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return default;
            // A ScriptableObject target is created through CreateInstance here and then filled,
            // whereas Unity's JsonUtility.FromJson throws for any type derived from
            // UnityEngine.Object, ScriptableObject included.
            object obj = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : New(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        /// <summary>
        /// Private in this stub, whereas Unity exposes JsonUtility.FromJsonOverwrite publicly.
        /// </summary>
        static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!(JsonNode.Parse(json) is JsonObject j)) throw new ArgumentException("FromJson needs a JSON object.");
            ReadInto(objectToOverwrite, j, 0);
        }

        static void ReadInto(object target, JsonObject j, int depth)
        {
            foreach (var f in Fields(target.GetType()))
                if (j.TryGetPropertyValue(f.Name, out var node))
                    f.SetValue(target, ReadValue(node, f.FieldType, f.GetValue(target), depth));
        }

        static object ReadValue(JsonNode node, Type type, object existing, int depth)
        {
            if (node == null) return existing;
            try
            {
                var kind = node.GetValueKind();
                if (type == typeof(string)) return kind == JsonValueKind.String ? node.GetValue<string>() : kind == JsonValueKind.Null ? null : node.ToJsonString();
                if (type == typeof(bool)) return kind == JsonValueKind.True ? true : kind == JsonValueKind.False ? false : existing;
                if (type.IsEnum)
                {
                    if (kind == JsonValueKind.Number) return Enum.ToObject(type, (long)decimal.Parse(node.ToJsonString(), NumberStyles.Float, CultureInfo.InvariantCulture));
                    if (kind == JsonValueKind.String) return Enum.Parse(type, node.GetValue<string>());
                    return existing;
                }
                if (type.IsPrimitive)
                {
                    if (kind != JsonValueKind.Number) return existing;
                    string text = node.ToJsonString();
                    if (type == typeof(float) || type == typeof(double))
                        return Convert.ChangeType(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
                    return Convert.ChangeType(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
                }
                if (typeof(Object).IsAssignableFrom(type)) return existing;
                if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    if (!(node is JsonArray arr)) return existing;
                    var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    var items = new List<object>();
                    foreach (var e in arr) items.Add(ReadValue(e, et, et.IsValueType ? Activator.CreateInstance(et) : null, depth + 1));
                    if (type.IsArray)
                    {
                        var a = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                        return a;
                    }
                    var l = (IList)Activator.CreateInstance(type);
                    foreach (var it in items) l.Add(it);
                    return l;
                }
                if (!(node is JsonObject o) || depth > 10) return existing;
                object target = existing ?? New(type);
                ReadInto(target, o, depth + 1);
                return target;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidOperationException || e is InvalidCastException)
            {
                return existing;
            }
        }
    }
}
