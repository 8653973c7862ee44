// Stand-in for the engine's audio (UnityEngine.AudioClip, AudioSource): sources keep a playing state for the clip's length and every sound start is reported through Engine.Sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private readonly float _length;
        public float length => _length;
        public AudioClip(string name, float length) { this.name = name; _length = length; }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1f;
        [SerializeField] private bool _loop;
        [SerializeField] private bool _playOnAwake = true;
        [SerializeField] private float _spatialBlend;

        [System.NonSerialized] private bool playing;
        [System.NonSerialized] private double playingUntil;   // engine time when the played clip ends
        [System.NonSerialized] private double oneShotsUntil;  // engine time when the last one-shot ends

        public AudioClip clip { get => _clip; set => _clip = value; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        public bool loop { get => _loop; set => _loop = value; }
        public bool playOnAwake { get => _playOnAwake; set => _playOnAwake = value; }
        public float spatialBlend { get => _spatialBlend; set => _spatialBlend = Mathf.Clamp01(value); }

        private bool On => enabled && gameObject.activeInHierarchy;

        public bool isPlaying
        {
            get
            {
                if (!On) return false;
                if (playing && (_loop || Time.timeD < playingUntil - 1e-6)) return true;
                return Time.timeD < oneShotsUntil - 1e-6;
            }
        }

        public void Play()
        {
            if (!On) { Debug.LogWarning("AudioSource is disabled: nothing played."); return; }
            if (_clip == null) return;
            playing = true;
            playingUntil = Time.timeD + _clip.length;
            Engine.Sound(_clip, transform.position);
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
            if (!On) { Debug.LogWarning("AudioSource is disabled: nothing played."); return; }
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
            if (_playOnAwake && _clip != null) Play();
        }

        internal override void EngineOnDisable() => Stop();
    }
}
