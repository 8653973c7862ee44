// Stand-in for the engine's rendering assets and components (Sprite, Texture2D, Material, Renderer, Light, ParticleSystem): plain holders; particle systems keep a playing state over time.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Texture2D : Object { }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material[] _materials = new Material[0];

        public Material[] sharedMaterials { get => (Material[])_materials.Clone(); set => _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
        public Material sharedMaterial => _materials.Length > 0 ? _materials[0] : null;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Color _color = Color.white;
        public Color color { get => _color; set => _color = value; }
    }

    public class Light : Behaviour { }

    public enum ParticleSystemStopBehavior { StopEmitting }

    public class ParticleSystem : Component
    {
        [System.Serializable]
        public struct MinMaxCurve
        {
            public float constantMax;
            public MinMaxCurve(float constant) { constantMax = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // A view on the system's settings, as the engine hands it out: writes go to the system.
        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps._duration; set => ps._duration = value; }
            public bool loop { get => ps._loop; set => ps._loop = value; }
            public MinMaxCurve startLifetime { get => ps._startLifetime; set => ps._startLifetime = value; }
        }

        [SerializeField] private float _duration = 5f;
        [SerializeField] private bool _loop = true;
        [SerializeField] private MinMaxCurve _startLifetime = 5f;
        [SerializeField] private bool _playOnAwake = true;

        [System.NonSerialized] private bool playing;
        [System.NonSerialized] private float playedFor;

        public MainModule main => new MainModule(this);

        // Playing from Play until the last particle emitted in the duration has lived out its lifetime (forever while looping).
        public bool isPlaying => playing && gameObject.activeInHierarchy;

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Targets(withChildren)) { ps.playing = true; ps.playedFor = 0f; }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Targets(withChildren)) ps.playing = false;
        }

        private System.Collections.Generic.List<ParticleSystem> Targets(bool withChildren)
        {
            var list = new System.Collections.Generic.List<ParticleSystem> { this };
            if (withChildren)
                foreach (var ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) list.Add(ps);
            return list;
        }

        // playOnAwake starts the system each time its object becomes active; deactivating stops it.
        internal override void EngineOnEnable() { if (_playOnAwake) Play(false); }
        internal override void EngineOnDisable() { playing = false; }

        internal override void EngineUpdate()
        {
            if (!playing || _loop) return;
            playedFor += Time.deltaTime;
            if (playedFor >= _duration + _startLifetime.constantMax) playing = false;
        }
    }
}
