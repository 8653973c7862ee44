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
        [SerializeField] private Material[] m_Materials = new Material[0];

        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
        public Material sharedMaterial => m_Materials.Length > 0 ? m_Materials[0] : null;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Color m_Color = Color.white;
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class Light : Behaviour { }

    public enum ParticleSystemStopBehavior { StopEmitting = 1 }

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
            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
            public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
            public MinMaxCurve startLifetime { get => ps.m_StartLifetime; set => ps.m_StartLifetime = value; }
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] private bool m_PlayOnAwake = true;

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
        internal override void EngineOnEnable() { if (m_PlayOnAwake) Play(false); }
        internal override void EngineOnDisable() { playing = false; }

        internal override void EngineUpdate()
        {
            if (!playing || m_Loop) return;
            playedFor += Time.deltaTime;
            if (playedFor >= m_Duration + m_StartLifetime.constantMax) playing = false;
        }
    }
}
