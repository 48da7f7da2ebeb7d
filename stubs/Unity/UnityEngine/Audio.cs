// Stand-in for UnityEngine.Audio (Unity engine): AudioMixerGroup, a blank placeholder named by its path's last part.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
