/*
 * Builds pools of AudioSource components on Awake and then plays, pauses, stops or changes the
 * volume of sounds through them. It is a singleton that persists across scenes. One pool is built
 * for each configured AudioType, and every source sits on this GameObject. Sounds are looked up by
 * name, and volumes by the name of their mixer group ("BGM" or "SE"). The pools are empty until
 * Awake has run.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to run Awake sets this; any later instance destroys its own
    /// GameObject.
    /// </summary>
    public static AudioManager Instance;
    public AudioType[] AudioTypes;

    void Awake()
    {
        // 单例初始化
        if (Instance == null)
            Instance = this;
        else
        {
            Destroy(gameObject);
            // Returning here stops the duplicate from building pools on an object that is about to
            // be destroyed.
            return;
        }

        DontDestroyOnLoad(gameObject);

        // 初始化音频池
        foreach (AudioType audioType in AudioTypes)
        {
            // 创建音频池
            for (int i = 0; i < audioType.PoolSize; i++)
            {
                // All sources go on this one GameObject, so three types with the default PoolSize
                // of 30 add 90 AudioSource components.
                AudioSource source = gameObject.AddComponent<AudioSource>();
                source.clip = audioType.Clip;
                source.name = string.Format("{0}_Source_{1}", audioType.Name, i);
                source.volume = audioType.Volume;
                source.pitch = audioType.Pitch;
                source.loop = audioType.Loop;
                source.outputAudioMixerGroup = audioType.Group;
                // Pooled sources stay silent until Play picks them.
                source.playOnAwake = false;

                audioType.Sources.Add(source);
            }
        }
    }

    /// <summary>
    /// 获取单例实例
    /// </summary>
    public static AudioManager GetInstance()
    {
        return Instance;
    }

    #region 音量获取/设置

    /// <summary>
    /// 获取BGM组音量
    /// </summary>
    public float GetVolumn_BGM()
    {
        // The first type whose group is named "BGM" and has sources gives the result, read from
        // its first source. SetVolumn_BGM gives every source the same value, so that one source
        // stands for the group. If no such type exists, it warns and returns 0.
        foreach (AudioType audioType in AudioTypes)
        {
            if (audioType.Group != null && audioType.Sources.Count > 0)
            {
                Debug.Log(string.Format("检查BGM组：{0}，当前源音量：{1}", audioType.Group.name, audioType.Sources[0].volume));
            }

            // A type with no mixer group gets a null name, which never matches, so it is skipped.
            string groupName = audioType.Group != null ? audioType.Group.name : null;

            if (groupName == "BGM" && audioType.Sources.Count > 0)
            {
                return audioType.Sources[0].volume;
            }
        }

        Debug.LogWarning("BGM not found");
        return 0;
    }

    /// <summary>
    /// 获取音效组音量
    /// </summary>
    public float GetVolumn_SE()
    {
        // Works like GetVolumn_BGM but matches the group name "SE".
        foreach (AudioType audioType in AudioTypes)
        {
            if (audioType.Group != null && audioType.Sources.Count > 0)
            {
                Debug.Log(string.Format("检查SE组：{0}，当前源音量：{1}", audioType.Group.name, audioType.Sources[0].volume));
            }

            string groupName = audioType.Group != null ? audioType.Group.name : null;

            if (groupName == "SE" && audioType.Sources.Count > 0)
            {
                return audioType.Sources[0].volume;
            }
        }

        Debug.LogWarning("SE not found");
        return 0;
    }

    /// <summary>
    /// 设置BGM组音量
    /// </summary>
    public void SetVolumn_BGM(float value)
    {
        // Overwrites the volume of every source in every type whose group is named "BGM",
        // replacing each type's own Volume. For example, two such types with 30 sources each get
        // 60 assignments.
        foreach (AudioType audioType in AudioTypes)
        {
            string groupName = audioType.Group != null ? audioType.Group.name : null;

            if (groupName == "BGM")
            {
                foreach (AudioSource source in audioType.Sources)
                    source.volume = value;
            }
        }
    }

    /// <summary>
    /// 设置SE组音量
    /// </summary>
    public void SetVolumn_SE(float value)
    {
        foreach (AudioType audioType in AudioTypes)
        {
            string groupName = audioType.Group != null ? audioType.Group.name : null;

            if (groupName == "SE")
            {
                foreach (AudioSource source in audioType.Sources)
                    source.volume = value;
            }
        }
    }

    #endregion

    #region 播放控制
    /// <summary>
    /// Only the first type with a matching name is used. When every source in its pool is busy,
    /// Stop then Play restarts the reused source from the start.
    /// </summary>
    public void Play(string name)
    {
        foreach (AudioType audioType in AudioTypes)
        {
            if (audioType.Name == name)
            {
                AudioSource src = GetFreeSource(audioType);
                if (src != null)
                {
                    src.Stop();
                    src.Play();
                }
                return;
            }
        }
        Debug.LogWarning("Audio not found: " + name);
    }

    /// <summary>
    /// Pauses only the sources that are playing in the first type with a matching name.
    /// </summary>
    public void Pause(string name)
    {
        foreach (AudioType audioType in AudioTypes)
        {
            if (audioType.Name == name)
            {
                foreach (AudioSource source in audioType.Sources)
                    if (source.isPlaying) 
                    {
                        source.Pause();
                    } 
                return;
            }
        }
        Debug.LogWarning("Audio not found: " + name);
    }

    public void Stop(string name)
    {
        foreach (AudioType audioType in AudioTypes)
        {
            if (audioType.Name == name)
            {
                foreach (AudioSource source in audioType.Sources)
                {
                    source.Stop();
                }
                return;
            }
        }
        Debug.LogWarning("Audio not found: " + name);
    }

    #endregion

    /// <summary>
    /// 获取一个空闲的音频源，没有空闲时返回第一个
    /// </summary>
    private AudioSource GetFreeSource(AudioType type)
    {
        // Returns the first idle source in pool order. If all are playing, it falls back to
        // Sources[0]. The pool must hold at least one source, or indexing it throws.
        foreach (AudioSource src in type.Sources)
        {
            if (!src.isPlaying)
                return src;
        }

        return type.Sources[0];
    }
}
