// Stand-in for the game engine's object model (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
// Cloning (Instantiate) copies, for each component: script types -> public and [SerializeField] fields (not static/readonly/[NonSerialized]);
// stand-in types (this assembly) -> every instance field below Component/Behaviour/MonoBehaviour whose type is serializable
// (primitives, strings, enums, stand-in structs, Object references, [Serializable] classes, arrays and List<T> of those, and
// `object` fields holding such values), [NonSerialized] excluded; Object references into the cloned hierarchy are remapped.
// Anything else keeps the clone's initializer; a stand-in type may override Component.CopyFrom(src, remap) for the rest
// (it runs after the field copy). The clone's components are constructed fresh, so field initializers run first.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool isDestroyed;
        string objName = "";
        public virtual string name { get => objName; set => objName = value; }
        /// <summary>
        /// RuntimeHelpers.GetHashCode is not guaranteed unique, so two live objects can share an id
        /// here, while Unity gives each object a unique instance id.
        /// </summary>
        public int GetInstanceID() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && isDestroyed);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.isDestroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Cloner.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Cloner.Instantiate(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!ReferenceEquals(obj, null)) Engine.ScheduleDestroy(obj, t); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in FindAll<T>()) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => new List<T>(FindAll<T>()).ToArray();
        static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (var g in Engine.LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (g is T tg) yield return tg;
                foreach (var c in g.components.ToArray()) if (c is T t && !c.isDestroyed) yield return t;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeField = true;
        internal bool isPrefabRoot;
        string tagField = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform();
            Attach(tr);
            Engine.Register(this);
        }

        public Transform transform => tr;
        /// <summary>
        /// Any string becomes the tag here, while Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get => tagField; set => tagField = value ?? "Untagged"; }
        public bool activeSelf => activeField;
        public bool activeInHierarchy => !isDestroyed && activeField && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
        internal bool IsTemplate
        {
            get { var t = tr; while (t.parentT != null) t = t.parentT; return t.go.isPrefabRoot; }
        }

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            activeField = value;
            Engine.RefreshTree(this);
        }

        internal void Attach(Component c) { c.go = this; components.Add(c); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform)) return MakeRect();
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.type != null && GetComponent(rc.type) == null) AddComponent(rc.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.RefreshComponent(c);
            return c;
        }

        internal RectTransform MakeRect()
        {
            if (tr is RectTransform r0) return r0;
            var r = new RectTransform();
            r.go = this;
            r.lp = tr.lp; r.lr = tr.lr; r.ls = tr.ls;
            r.parentT = tr.parentT;
            if (tr.parentT != null) tr.parentT.children[tr.parentT.children.IndexOf(tr)] = r;
            foreach (var ch in tr.children) { ch.parentT = r; r.children.Add(ch); }
            components[components.IndexOf(tr)] = r;
            tr.isDestroyed = true;
            tr = r;
            return r;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.isDestroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.isDestroyed) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t && !c.isDestroyed) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var ch in tr.children)
            {
                var found = ch.go.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components) if (c is T t && !c.isDestroyed) list.Add(t);
            foreach (var ch in tr.children) ch.go.Collect(list, includeInactive);
        }
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = tr; t != null; t = t.parentT)
            {
                if (!includeInactive && !t.go.activeInHierarchy) continue;
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>
        /// An undefined tag simply compares false here, while Unity logs an error for it.
        /// </summary>
        public bool CompareTag(string tag) => tagField == tag;

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            if (!isDestroyed && activeInHierarchy && !IsTemplate)
                foreach (var c in components.ToArray())
                    if (c is MonoBehaviour mb && !mb.isDestroyed && Engine.Message(mb, methodName, value, true)) any = true;
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage: no receiver for " + methodName);
        }

        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in Engine.LiveObjects()) if (g.activeInHierarchy && g.tagField == tag) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, onState, started;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public bool CompareTag(string tag) => go.CompareTag(tag);
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);

        // Stand-in hooks for built-in components (see the contract).
        internal virtual bool EngineEnabled => true;
        internal virtual void EngineAwake() { }
        internal virtual void EngineOnEnable() { }
        internal virtual void EngineOnDisable() { }
        internal virtual void EngineUpdate() { }
        internal virtual void EngineFixedUpdate() { }
        internal virtual void OnEngineDestroy() { }
        internal virtual void CopyFrom(Component src, Func<object, object> remap) { }
        Engine.TypeHooks hooksField;
        internal Engine.TypeHooks Hooks => hooksField ?? (hooksField = Engine.HooksFor(GetType()));
        internal bool IsLive => !isDestroyed && go.activeInHierarchy && EngineEnabled && !go.IsTemplate;
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set { if (enabledField == value) return; enabledField = value; Engine.RefreshComponent(this); }
        }
        public bool isActiveAndEnabled => !isDestroyed && enabledField && go.activeInHierarchy && onState;
        internal override bool EngineEnabled => enabledField;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Message(so, "Awake", null, false);
            Engine.Message(so, "OnEnable", null, false);
            return so;
        }
    }
}
