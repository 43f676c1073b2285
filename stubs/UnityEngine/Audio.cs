// Stand-in for UnityEngine.Audio's mixer assets; settings only, nothing is heard. Not Unity.
namespace UnityEngine.Audio {
    public class AudioMixer : Object { }
    public class AudioMixerGroup : Object { }
    public class AudioMixerSnapshot : Object { }
}
