// Stand-in for the engine's animation system (UnityEngine.Animator): parameters, layers and plain timed clips whose events arrive by SendMessage.
using System.Collections.Generic;

namespace UnityEngine
{
    // Built by the scene: a name, the layer names (the first is the base layer) and the clips.
    public class RuntimeAnimatorController : Object
    {
        public List<string> layers = new List<string>();
        public List<AnimationClip> clips = new List<AnimationClip>();

        public RuntimeAnimatorController(string name, params string[] layerNames)
        {
            this.name = name;
            layers.AddRange(layerNames);
            if (layers.Count == 0) layers.Add("Base Layer");
        }
    }

    // Starts when its parameter fires (a bool turning true, or a trigger, which it consumes), plays for its length,
    // and repeats while that bool stays true if it loops.
    public class AnimationClip : Object
    {
        public float length = 1f;
        public string parameter;
        public bool loop;
        public int layer;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public object argument;
    }

    public struct AnimatorStateInfo
    {
        internal string clipName, layerName;
        public bool IsName(string name) => clipName != null && (name == clipName || name == layerName + "." + clipName);
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController _controller;
        public float speed = 1f;

        private class Param { public bool b, trigger; public float f; public int i; }
        private class Playing { public AnimationClip clip; public float time; public bool begun; }

        private readonly Dictionary<string, Param> parameters = new Dictionary<string, Param>();
        private readonly Dictionary<string, bool> seen = new Dictionary<string, bool>();
        private readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        private readonly Dictionary<int, Playing> playing = new Dictionary<int, Playing>();
        private static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => _controller;
            set { _controller = value; playing.Clear(); }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char ch in name) { h ^= ch; h *= 16777619; }
                int id = (int)h;
                hashNames[id] = name;
                return id;
            }
        }

        private static string NameOf(int id)
        {
            return hashNames.TryGetValue(id, out string s) ? s : "#" + id;
        }

        /// <summary>
        /// Any name used gets a parameter created on the spot, so setting or reading one the
        /// controller never defined just works here. Unity logs that the parameter does not exist
        /// and ignores the call.
        /// </summary>
        private Param P(string name)
        {
            if (!parameters.TryGetValue(name, out Param p)) parameters[name] = p = new Param();
            return p;
        }

        public void SetBool(string name, bool value) { Param p = P(name); p.b = value; p.trigger = false; }
        public void SetBool(int id, bool value) => SetBool(NameOf(id), value);
        public bool GetBool(string name) => P(name).b;
        public void SetFloat(string name, float value) => P(name).f = value;
        public void SetInteger(string name, int value) => P(name).i = value;
        public int GetInteger(string name) => P(name).i;
        public void SetTrigger(string name) { Param p = P(name); p.b = true; p.trigger = true; }
        public void SetTrigger(int id) => SetTrigger(NameOf(id));

        public void ResetTrigger(string name)
        {
            if (!parameters.ContainsKey(name)) P(name).trigger = true;
            P(name).b = false;
        }
        public void ResetTrigger(int id) => ResetTrigger(NameOf(id));

        public int layerCount => _controller != null ? _controller.layers.Count : 0;
        public int GetLayerIndex(string layerName) => _controller != null ? _controller.layers.IndexOf(layerName) : -1;
        public string GetLayerName(int layerIndex) => _controller != null && layerIndex >= 0 && layerIndex < layerCount ? _controller.layers[layerIndex] : null;
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex > 0) weights[layerIndex] = Mathf.Clamp01(weight); }
        /// <summary>
        /// A layer above the base reads 1 until its weight is set, while Unity starts each layer at
        /// the default weight stored in the controller.
        /// </summary>
        public float GetLayerWeight(int layerIndex) => layerIndex <= 0 ? 1f : weights.TryGetValue(layerIndex, out float w) ? w : 1f;

        // Parameters back to their defaults, clips stopped, layer weights back to the controller's.
        public void Rebind()
        {
            foreach (Param p in parameters.Values) { p.b = false; p.f = 0f; p.i = 0; }
            seen.Clear();
            weights.Clear();
            playing.Clear();
        }

        public void Update(float deltaTime) => Advance(deltaTime);

        // Host read (not engine API): the parameters that are set, the layer weights below 1 and the clips playing.
        public string Describe()
        {
            var parts = new List<string>();
            foreach (var kv in parameters)
                if (kv.Value.b || kv.Value.f != 0f || kv.Value.i != 0)
                    parts.Add(kv.Key + "=" + (kv.Value.f != 0f ? kv.Value.f.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.i != 0 ? kv.Value.i.ToString() : "True"));
            for (int l = 1; l < layerCount; l++) if (GetLayerWeight(l) < 1f) parts.Add(GetLayerName(l) + " weight " + GetLayerWeight(l));
            foreach (var p in playing.Values) parts.Add("playing " + p.clip.name);
            return string.Join(", ", parts);
        }

        internal override void EngineUpdate() => Advance(Time.deltaTime * speed);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // When nothing plays on the layer, the clip name stays null and IsName is always
            // false. In Unity a layer always sits in some state, at least its default one.
            var info = new AnimatorStateInfo { layerName = GetLayerName(layerIndex) };
            if (playing.TryGetValue(layerIndex, out Playing p))
            {
                info.clipName = p.clip.name;
            }
            return info;
        }

        private bool BoolOn(string parameter) =>
            parameter != null && parameters.TryGetValue(parameter, out Param p) && !p.trigger && On(p);

        // A bool is on while true, a float (such as a walk's Speed) while above zero.
        private static bool On(Param p) => p.b || p.f > 0f;

        // Starts the clips whose parameter fired since the last look, and stops looping clips whose parameter went off.
        private void Evaluate()
        {
            // Clips start as soon as their parameter fires, cut off whatever the layer was
            // playing, and end by simply stopping. There are no transitions, exit times or
            // blending as in a Unity controller.
            if (_controller == null) return;
            var consumed = new List<Param>();
            foreach (AnimationClip clip in _controller.clips.ToArray())
            {
                if (clip.parameter == null || !parameters.TryGetValue(clip.parameter, out Param p)) continue;
                playing.TryGetValue(clip.layer, out Playing cur);
                if (p.trigger)
                {
                    if (p.b && (cur == null || cur.clip != clip)) { consumed.Add(p); playing[clip.layer] = new Playing { clip = clip }; }
                }
                else
                {
                    seen.TryGetValue(clip.parameter, out bool was);
                    if (On(p) && !was) playing[clip.layer] = new Playing { clip = clip };
                    else if (!On(p) && clip.loop && cur != null && cur.clip == clip) playing.Remove(clip.layer);
                }
            }
            foreach (Param p in consumed) p.b = false;
            foreach (var kv in parameters) if (!kv.Value.trigger) seen[kv.Key] = On(kv.Value);
        }

        private void Advance(float dt)
        {
            Evaluate();
            if (dt < 0f) dt = 0f;
            foreach (int layer in new List<int>(playing.Keys))
            {
                if (!playing.TryGetValue(layer, out Playing p)) continue;
                float remaining = dt;
                for (int guard = 0; guard < 1000; guard++)
                {
                    float len = Mathf.Max(p.clip.length, 1e-4f);
                    float from = p.begun ? p.time : -1f, to = p.time + remaining;
                    p.begun = true;
                    if (to < len)
                    {
                        p.time = to;
                        Fire(layer, p, from, to);
                        break;
                    }
                    p.time = len;
                    if (!Fire(layer, p, from, len)) break;
                    remaining = to - len;
                    if (p.clip.loop && BoolOn(p.clip.parameter)) { p.time = 0f; p.begun = false; continue; }
                    playing.Remove(layer);
                    break;
                }
                if (this == null || !isActiveAndEnabled) return;
            }
        }

        // Sends the events in (from, to]; false when a receiver changed what this layer plays.
        private bool Fire(int layer, Playing p, float from, float to)
        {
            if (GetLayerWeight(layer) <= 0f) return true;
            foreach (AnimationEvent e in p.clip.events.ToArray())
            {
                if (e.time <= from || e.time > to || string.IsNullOrEmpty(e.functionName)) continue;
                gameObject.SendMessage(e.functionName, e.argument, SendMessageOptions.RequireReceiver);
                if (this == null || !isActiveAndEnabled) return false;
                if (!playing.TryGetValue(layer, out Playing now) || now != p) return false;
            }
            return true;
        }
    }
}
