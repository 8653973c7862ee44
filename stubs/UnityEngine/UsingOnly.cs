// Stand-in for engine namespaces the scripts only name in a `using` (UnityEngine.Audio, UnityEngine.ParticleSystemJobs, UnityEngine.InputSystem.Users): one empty type each.
namespace UnityEngine.Audio
{
    public class AudioMixer { }
}

namespace UnityEngine.ParticleSystemJobs
{
    public struct ParticleSystemJobData { }
}

namespace UnityEngine.InputSystem.Users
{
    public struct InputUser { }
}
