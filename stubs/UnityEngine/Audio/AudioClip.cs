// Stand-in for UnityEngine's AudioClip and UnityEngine.Audio's AudioMixerGroup: placeholder assets (sound is Wwise's job).
namespace UnityEngine
{
    public class AudioClip : Object { }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
