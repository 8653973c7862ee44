// Stand-in host for the game engine's player loop (not engine API): scenes, frames, lifecycle messages, coroutines, invokes, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        static List<string> guiLabels = new List<string>(), guiCollect = new List<string>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static string pendingScene;
        static double fixedAccumulator;
        internal static bool building;
        internal static int suspend;
        static int destroyedCount;

        public static Action<string> Output = Console.WriteLine;
        public static event Action AfterFixedStep, AfterUpdate, BeforeUpdate, SceneUnloaded;
        public static Action<string, Vector3> SoundStarted; // every sound that starts: clip name and position
        public static bool QuitRequested { get; set; }
        public static string SceneName { get; private set; } = "";
        public static IEnumerable<string> GuiLabels => guiLabels;

        internal static void Print(string line) => (Output ?? Console.WriteLine)(line);

        public static void Sound(Object clip, Vector3 pos)
        {
            SoundStarted?.Invoke(ReferenceEquals(clip, null) ? "null" : clip.name, pos);
        }

        // ---- objects ----
        internal static void Register(GameObject g) => all.Add(g);
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefabRoot = true };
        public static IEnumerable<GameObject> LiveObjects()
        {
            foreach (var g in all.ToArray()) if (!g.isDestroyed && !g.IsTemplate) yield return g;
        }
        public static IEnumerable<T> Live<T>()
        {
            var list = new List<T>();
            foreach (var g in all)
            {
                if (g.isDestroyed || !g.activeInHierarchy || g.IsTemplate) continue;
                foreach (var c in g.components) if (c is T t && !c.isDestroyed && c.EngineEnabled) list.Add(t);
            }
            return list;
        }
        public static GameObject Find(string nameOrPath)
        {
            string[] parts = nameOrPath.Split(new[] { '/' }, 2);
            // LiveObjects includes inactive objects, so this can return a GameObject that Unity's
            // GameObject.Find would skip, since Unity's lookup finds active objects only.
            foreach (var g in LiveObjects())
            {
                if (g.name != parts[0]) continue;
                if (parts.Length == 1) return g;
                var t = g.tr.Find(parts[1]);
                if (t != null) return t.go;
            }
            return null;
        }

        // ---- scenes ----
        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        static string Resolve(string name)
        {
            if (scenes.ContainsKey(name)) return name;
            string shortName = LastPart(name);
            foreach (var k in scenes.Keys) if (LastPart(k) == shortName) return k;
            return null;
        }
        static string LastPart(string s)
        {
            s = s.Replace('\\', '/');
            if (s.EndsWith(".unity")) s = s.Substring(0, s.Length - 6);
            int i = s.LastIndexOf('/');
            return i >= 0 ? s.Substring(i + 1) : s;
        }
        internal static void RequestScene(string name)
        {
            if (Resolve(name) == null)
            {
                Debug.LogError("No scene is registered as '" + name + "'.");
                return;
            }
            pendingScene = name; // loads at the end of the current (or next) frame, as the engine does
        }

        public static void LoadScene(string name)
        {
            string key = Resolve(name);
            if (key == null) throw new ArgumentException("No scene registered as " + name);
            pendingScene = null;
            // Every root object is destroyed here with no exception, whereas Unity keeps objects
            // marked with DontDestroyOnLoad across a scene load.
            foreach (var g in all.ToArray()) if (!g.isDestroyed && g.tr.parentT == null) DestroyNow(g);
            all.Clear();
            destroyedCount = 0;
            coroutines.Clear(); invokes.Clear(); destroys.Clear(); asyncLoads.Clear();
            guiLabels = new List<string>();
            SceneUnloaded?.Invoke();
            SceneName = key;
            building = true;
            try { scenes[key](); }
            finally { building = false; }
            foreach (var g in all.ToArray())
                if (!g.isDestroyed && !g.IsTemplate)
                    foreach (var c in g.components.ToArray()) RefreshComponent(c);
        }

        // ---- lifecycle ----
        internal static void RefreshTree(GameObject g)
        {
            foreach (var c in g.components.ToArray()) RefreshComponent(c);
            foreach (var ch in g.tr.children.ToArray()) RefreshTree(ch.go);
        }

        internal static void RefreshComponent(Component c)
        {
            if (building || suspend > 0 || c.isDestroyed || c.go.IsTemplate) return;
            bool active = c.go.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Guard(c.EngineAwake);
                if (c is MonoBehaviour mb0) Message(mb0, "Awake", null, false);
                if (c.isDestroyed) return;
                active = c.go.activeInHierarchy;
            }
            bool on = active && c.awoken && c.EngineEnabled;
            if (on && !c.onState)
            {
                c.onState = true;
                Guard(c.EngineOnEnable);
                if (c is MonoBehaviour mb) Message(mb, "OnEnable", null, false);
            }
            else if (!on && c.onState)
            {
                c.onState = false;
                if (c is MonoBehaviour mb) Message(mb, "OnDisable", null, false);
                Guard(c.EngineOnDisable);
            }
            if (!active && c is MonoBehaviour owner) StopCoroutines(owner, null);
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e, a.Method.DeclaringType?.Name + "." + a.Method.Name); }
        }

        static void Report(Exception e, string where)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            Print("[Exception] " + e.GetType().Name + ": " + e.Message + " (in " + where + ")");
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
            return methodCache[(type, name)] = list.ToArray();
        }

        // Calls a message (any visibility) on a script; returns whether it had one. An IEnumerator result runs as a coroutine.
        static readonly Dictionary<(Type, string), Func<object, object>> noArgCache = new Dictionary<(Type, string), Func<object, object>>();

        // The script's parameterless method of that name as a compiled call (null if none).
        static Func<object, object> NoArg(Type type, string name)
        {
            if (noArgCache.TryGetValue((type, name), out var f)) return f;
            foreach (var m in Methods(type, name))
                if (m.GetParameters().Length == 0)
                {
                    var p = System.Linq.Expressions.Expression.Parameter(typeof(object));
                    var call = System.Linq.Expressions.Expression.Call(System.Linq.Expressions.Expression.Convert(p, m.DeclaringType), m);
                    System.Linq.Expressions.Expression body = m.ReturnType == typeof(void)
                        ? (System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Block(call, System.Linq.Expressions.Expression.Constant(null))
                        : System.Linq.Expressions.Expression.Convert(call, typeof(object));
                    f = System.Linq.Expressions.Expression.Lambda<Func<object, object>>(body, p).Compile();
                    break;
                }
            return noArgCache[(type, name)] = f;
        }

        // Calls a message (any visibility) on a script; returns whether it had one. An IEnumerator result runs as a coroutine.
        internal static bool Message(object target, string name, object arg, bool withArg)
        {
            var type = target.GetType();
            try
            {
                object result;
                MethodInfo pick = null;
                if (withArg)
                    foreach (var m in Methods(type, name))
                    {
                        var ps = m.GetParameters();
                        if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
                    }
                if (pick != null)
                {
                    try { result = pick.Invoke(target, new[] { arg }); }
                    catch (TargetInvocationException ex) when (ex.InnerException != null) { throw ex.InnerException; }
                }
                else
                {
                    var f = NoArg(type, name);
                    if (f == null) return false;
                    result = f(target);
                }
                // This stub runs any message that returns an IEnumerator as a coroutine, including
                // Awake, OnEnable and Update. Unity runs only Start and certain event messages as
                // coroutines and reports an error for an Update or Awake coroutine.
                if (result is IEnumerator e && target is MonoBehaviour mb && !mb.isDestroyed) StartCoroutine(mb, e);
            }
            catch (Exception ex) { Report(ex, type.Name + "." + name); }
            return true;
        }

        // Sends a message to every live script of that type list (used per frame).
        static void Broadcast(IEnumerable<MonoBehaviour> list, string name)
        {
            foreach (var mb in list)
            {
                if (!mb.Hooks.Has(name)) continue;
                if (mb.started && mb.onState && mb.IsLive) Message(mb, name, null, false);
            }
        }

        // Per-type facts looked up once: which frame messages a script has, which engine hooks a stand-in overrides.
        internal sealed class TypeHooks
        {
            readonly HashSet<string> has = new HashSet<string>();
            internal readonly bool engineUpdate, engineFixedUpdate;
            internal TypeHooks(Type t)
            {
                foreach (var n in new[] { "FixedUpdate", "Update", "LateUpdate", "OnGUI" }) if (NoArg(t, n) != null) has.Add(n);
                engineUpdate = t.GetMethod("EngineUpdate", BindingFlags.Instance | BindingFlags.NonPublic).DeclaringType != typeof(Component);
                engineFixedUpdate = t.GetMethod("EngineFixedUpdate", BindingFlags.Instance | BindingFlags.NonPublic).DeclaringType != typeof(Component);
            }
            internal bool Has(string name) => has.Contains(name);
        }
        static readonly Dictionary<Type, TypeHooks> hooks = new Dictionary<Type, TypeHooks>();
        internal static TypeHooks HooksFor(Type t)
        {
            if (!hooks.TryGetValue(t, out var h)) hooks[t] = h = new TypeHooks(t);
            return h;
        }

        static void RunStarts()
        {
            foreach (var mb in Live<MonoBehaviour>())
                if (!mb.started && mb.IsLive && mb.onState) { mb.started = true; Message(mb, "Start", null, false); }
        }

        // ---- frames ----
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < frames && !QuitRequested; i++) Step(1f / 60f);
        }

        public static void Step(float dt = 1f / 60f)
        {
            try
            {
                Time.frameCount++;
                Time.timeD += dt;
                Time.deltaTime = dt;
                Input.BeginFrame();
                RunStarts();

                fixedAccumulator += dt;
                // The loop runs as many fixed steps as the accumulated time allows, with no cap.
                // Unity limits the time one frame may catch up through Time.maximumDeltaTime, so a
                // long dt gives more FixedUpdate calls here than in Unity.
                while (fixedAccumulator >= Time.fixedDeltaTime - 1e-7)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    Broadcast(Live<MonoBehaviour>(), "FixedUpdate");
                    foreach (var c in Live<Component>()) if (c.Hooks.engineFixedUpdate && c.IsLive) Guard(c.EngineFixedUpdate);
                    AfterFixedStep?.Invoke();
                    Time.deltaTime = dt;
                }

                BeforeUpdate?.Invoke();
                RunStarts();
                Broadcast(Live<MonoBehaviour>(), "Update");
                ResumeCoroutines();
                RunInvokes();
                foreach (var c in Live<Component>()) if (c.Hooks.engineUpdate && c.IsLive) Guard(c.EngineUpdate);
                AfterUpdate?.Invoke();
                Broadcast(Live<MonoBehaviour>(), "LateUpdate");

                guiCollect = new List<string>();
                // OnGUI is sent once per frame here, while Unity calls it several times per frame,
                // once for each GUI event such as layout and repaint.
                Broadcast(Live<MonoBehaviour>(), "OnGUI");
                guiLabels = guiCollect;

                EndOfFrame();
            }
            finally
            {
                Input.EndFrame();
            }
        }

        internal static void AddGuiLabel(string text) => guiCollect.Add(text);

        static void EndOfFrame()
        {
            double now = Time.timeD;
            var due = destroys.FindAll(d => d.at <= now + 1e-9);
            destroys.RemoveAll(d => d.at <= now + 1e-9);
            foreach (var d in due) DestroyNow(d.obj);

            foreach (var op in asyncLoads.ToArray())
            {
                op.frames++;
                op.progress = Math.Min(0.9f, op.frames * 0.3f);
                // The load begins as soon as progress reaches 0.9, with no check of
                // allowSceneActivation. In Unity, that flag holds the operation at 0.9 until it is
                // set to true.
                if (op.progress >= 0.9f && pendingScene == null) { pendingScene = op.sceneName; op.loading = true; }
            }
            if (pendingScene != null)
            {
                string s = pendingScene;
                var ops = asyncLoads.FindAll(o => o.loading);
                LoadScene(s);
                foreach (var op in ops) { op.progress = 1f; op.isDone = true; }
            }
            if (destroyedCount > 256) { all.RemoveAll(g => g.isDestroyed); destroyedCount = 0; }
        }

        internal static AsyncOperation LoadAsync(string name)
        {
            var op = new AsyncOperation { sceneName = name };
            if (Resolve(name) == null) { RequestScene(name); return null; }
            asyncLoads.Add(op);
            return op;
        }

        public static void Quit()
        {
            foreach (var g in LiveObjects())
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.isDestroyed) Message(mb, "OnApplicationQuit", null, false);
            QuitRequested = true;
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj.isDestroyed) return;
            destroys.Add((obj, Time.timeD + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g) DestroyTree(g, true);
            else if (obj is Transform) Debug.LogError("A Transform cannot be destroyed on its own: destroy its GameObject.");
            else if (obj is Component c) { DestroyComponent(c); c.go.components.Remove(c); }
            else obj.isDestroyed = true;
        }

        // As the engine does: OnDisable for every component of the hierarchy first, then OnDestroy.
        static void DestroyTree(GameObject g, bool detach)
        {
            if (g.isDestroyed) return;
            var comps = new List<Component>();
            CollectTree(g, comps);
            foreach (var c in comps) DisableForDestroy(c);
            foreach (var c in comps) DestroyComponent(c);
            MarkTree(g);
            if (detach && g.tr.parentT != null) g.tr.parentT.children.Remove(g.tr);
        }
        static void CollectTree(GameObject g, List<Component> list)
        {
            if (g.isDestroyed) return;
            list.AddRange(g.components);
            foreach (var ch in g.tr.children.ToArray()) CollectTree(ch.go, list);
        }
        static void MarkTree(GameObject g)
        {
            g.isDestroyed = true;
            destroyedCount++;
            foreach (var ch in g.tr.children.ToArray()) MarkTree(ch.go);
        }

        static void DisableForDestroy(Component c)
        {
            if (c.isDestroyed || !c.onState) return;
            c.onState = false;
            if (c is MonoBehaviour mb) Message(mb, "OnDisable", null, false);
            Guard(c.EngineOnDisable);
        }

        static void DestroyComponent(Component c)
        {
            if (c.isDestroyed) return;
            DisableForDestroy(c);
            if (c is MonoBehaviour m2)
            {
                StopCoroutines(m2, null);
                CancelInvoke(m2, null);
                if (m2.awoken) Message(m2, "OnDestroy", null, false);
            }
            Guard(c.OnEngineDestroy);
            c.isDestroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.isDestroyed || !owner.go.activeInHierarchy || owner.go.IsTemplate)
            {
                Debug.LogError("StartCoroutine on inactive object '" + owner.name + "': not started.");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == (object)owner && (routine == null || co.root == routine)) co.Stop();
        }

        // Runs the coroutine until it yields something to wait for (or ends).
        static void Advance(Coroutine co)
        {
            co.ClearWait();
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { co.Stop(); Report(e, co.owner.GetType().Name + " coroutine"); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) { co.resumeAt = Time.timeD + w.seconds; co.resumeFrame = Time.frameCount + 1; }
                else if (y is Coroutine other) co.waitFor = other;
                else if (y is AsyncOperation op) co.waitOp = op;
                else co.resumeFrame = Time.frameCount + 1;
                return;
            }
        }

        static void ResumeCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.isDestroyed || !co.owner.go.activeInHierarchy) { co.Stop(); continue; }
                bool ready = co.waitFor != null ? co.waitFor.done
                    : co.waitOp != null ? co.waitOp.isDone
                    : co.resumeAt >= 0 ? Time.timeD >= co.resumeAt - 1e-6 && Time.frameCount >= co.resumeFrame
                    : Time.frameCount >= co.resumeFrame;
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- invokes ----
        class InvokeEntry { public MonoBehaviour mb; public string name; public double at; public int frame; }

        internal static void AddInvoke(MonoBehaviour mb, string name, float t) =>
            invokes.Add(new InvokeEntry { mb = mb, name = name, at = Time.timeD + Math.Max(0f, t), frame = Time.frameCount });
        internal static void CancelInvoke(MonoBehaviour mb, string name) => invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name));

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.timeD < inv.at - 1e-6 || Time.frameCount <= inv.frame) continue;
                invokes.Remove(inv);
                if (!inv.mb.isDestroyed) Message(inv.mb, inv.name, null, false);
            }
        }
    }
}
