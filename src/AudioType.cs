/*
 * Holds the inspector settings for one named sound. AudioManager.Awake copies Clip, Group, Volume,
 * Pitch and Loop into PoolSize new sources and collects them in Sources.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

[System.Serializable]
public class AudioType
{
    [HideInInspector]
    public AudioSource Source;

    public AudioClip Clip;
    public AudioMixerGroup Group;
    public string Name;

    [Range(0f, 1f)]
    public float Volume = 1f;

    [Range(0.1f, 5f)]
    public float Pitch = 1f;

    public bool Loop;

    // 音频源池
    [HideInInspector]
    public List<AudioSource> Sources = new List<AudioSource>();

    [Tooltip("该音效同时可播放的最大数量（音频源池大小）")]
    public int PoolSize = 30;
}
