// Stand-in for the game engine's Instantiate (UnityEngine): deep clone of a hierarchy with serialized-field copy and reference remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly standIn = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Unlike Unity, which fills a null field of a serializable plain class type with a new
        /// default instance, CopyFields and CloneValue here keep such a field null in the copy.
        /// </summary>
        internal static T Instantiate<T>(T original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot) where T : Object
        {
            if (original == null) throw new ArgumentException("Instantiate was given no object.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                var map0 = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                CopyFields(so, copy, map0, 0);
                copy.name = so.name + "(Clone)";
                Engine.Message(copy, "Awake", null, false);
                Engine.Message(copy, "OnEnable", null, false);
                return (T)(Object)copy;
            }
            GameObject src = original is GameObject g ? g : original is Component c ? c.go : null;
            if (src == null) throw new ArgumentException("Cannot instantiate " + original.GetType().Name);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject clone;
            Engine.suspend++;
            try
            {
                clone = Make(src, map, pairs);
                clone.name = src.name + "(Clone)";
                foreach (var (a, b) in pairs) CopyComponent(a, b, map);
                // place the root
                Vector3 wp = pos ?? src.tr.position;
                Quaternion wr = rot ?? src.tr.rotation;
                if (parent != null)
                {
                    clone.tr.parentT = parent;
                    parent.children.Add(clone.tr);
                    if (pos.HasValue || (worldSpace && !pos.HasValue)) { clone.tr.position = wp; clone.tr.rotation = wr; }
                }
                else { clone.tr.lp = wp; clone.tr.lr = wr.normalized; }
            }
            finally { Engine.suspend--; }
            Engine.RefreshTree(clone);
            return (T)map[original];
        }

        static GameObject Make(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name);
            g.tag = src.tag; g.layer = src.layer; g.activeField = src.activeField;
            if (src.tr is RectTransform) g.MakeRect();
            g.tr.lp = src.tr.lp; g.tr.lr = src.tr.lr; g.tr.ls = src.tr.ls;
            map[src] = g; map[src.tr] = g.tr;
            pairs.Add((src.tr, g.tr));
            foreach (var c in src.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in src.tr.children)
            {
                if (ch.isDestroyed || ch.go.isDestroyed) continue;
                var cg = Make(ch.go, map, pairs);
                cg.tr.parentT = g.tr;
                g.tr.children.Add(cg.tr);
            }
            return g;
        }

        static void CopyComponent(Component a, Component b, Dictionary<Object, Object> map)
        {
            if (a is Behaviour ba) ((Behaviour)b).enabledField = ba.enabledField;
            CopyFields(a, b, map, 0);
            b.CopyFrom(a, v => Remap(v, map));
        }

        static object Remap(object v, Dictionary<Object, Object> map) =>
            v is Object o && map.TryGetValue(o, out var m) ? m : v;

        static bool IsBase(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);

        // Fields that the engine would serialize (script types) or all value-holding fields (stand-in types).
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !IsBase(t); t = t.BaseType)
            {
                // Stand-in engine types keep all their state; scripts (the controller package too) keep only serialized fields.
                bool stand = t.Assembly == standIn && !typeof(MonoBehaviour).IsAssignableFrom(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) continue;
                    if (!stand && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
                    if (!IsSerializableType(f.FieldType, 0) && !(stand && f.FieldType == typeof(object))) continue;
                    list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        internal static bool IsSerializableType(Type t, int depth)
        {
            if (depth > 8) return false;
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (t.IsValueType) return t.Assembly == standIn || t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object a, object b, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields(a.GetType()))
            {
                try { f.SetValue(b, CloneValue(f.GetValue(a), map, depth)); }
                catch (Exception) { }
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || v is string || t.IsEnum || t.IsValueType) return v;
            if (depth > 8) return null;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in list) nl.Add(CloneValue(e, map, depth + 1));
                return nl;
            }
            if (!IsSerializableType(t, 0)) return null;
            object copy;
            try { copy = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
