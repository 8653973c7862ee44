// Stand-in for the engine's audio (UnityEngine.AudioClip, AudioSource): sources keep a playing state for the clip's length and every sound start is reported through Engine.Sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private readonly float m_Length;
        public float length => m_Length;
        public AudioClip(string name, float length) { this.name = name; m_Length = length; }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_SpatialBlend;

        [System.NonSerialized] private bool playing;
        [System.NonSerialized] private double playingUntil;   // engine time when the played clip ends
        [System.NonSerialized] private double oneShotsUntil;  // engine time when the last one-shot ends

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float spatialBlend { get => m_SpatialBlend; set => m_SpatialBlend = Mathf.Clamp01(value); }

        private bool On => enabled && gameObject.activeInHierarchy;

        public bool isPlaying
        {
            get
            {
                if (!On) return false;
                if (playing && (m_Loop || Time.timeD < playingUntil - 1e-6)) return true;
                return Time.timeD < oneShotsUntil - 1e-6;
            }
        }

        public void Play()
        {
            if (!On) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (m_Clip == null) return;
            playing = true;
            playingUntil = Time.timeD + m_Clip.length;
            Engine.Sound(m_Clip, transform.position);
        }

        public void Stop()
        {
            playing = false;
            oneShotsUntil = 0f;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            if (!On) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            oneShotsUntil = System.Math.Max(oneShotsUntil, Time.timeD + clip.length);
            Engine.Sound(clip, transform.position);
        }

        // A temporary 3D source at the point, destroyed once the clip has played.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length);
        }

        // As in the engine, playOnAwake starts the clip each time the source becomes enabled; disabling stops it.
        internal override void EngineOnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null) Play();
        }

        internal override void EngineOnDisable() => Stop();
    }
}
