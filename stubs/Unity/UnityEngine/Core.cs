// Stand-in for UnityEngine (Unity engine): Time, Screen, Application, Debug, Resources, the inspector attributes, AnimationCurve, Sprite, AudioClip and the plain components (SpriteRenderer, Camera, Canvas, CanvasGroup, AudioSource).
using System;
using System.IO;
using UnityEngine.Audio;
using UnityStandIn;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Simulated: every frame is 1/60 s.</summary>
        public static float deltaTime => 1f / 60f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        /// <summary>$UNITY_PERSISTENT_DATA_PATH if set, else PersistentData in the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(env) ? Path.GetFullPath("PersistentData") : env;
            }
        }

        /// <summary>OnApplicationQuit on every behaviour, then Engine.QuitRequested.</summary>
        public static void Quit() => Engine.Quit();
    }

    /// <summary>Each call writes one line to standard error (or to Output).</summary>
    public static class Debug
    {
        static TextWriter output;

        /// <summary>Where the lines go; standard error unless set (TextWriter.Null silences them).</summary>
        public static TextWriter Output
        {
            get => output ?? Console.Error;
            set => output = value;
        }

        internal static void Write(string prefix, object message)
        {
            string text = (message?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " / ");
            Output.WriteLine(prefix + text);
        }

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("[Warning] ", message);
        public static void LogError(object message) => Write("[Error] ", message);
        public static void LogException(Exception exception) => Engine.LogException(exception);
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.json once; every load of a path gives the same object.</summary>
        public static T Load<T>(string path) where T : Object => Assets.Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance) => Assets.Load(path, systemTypeInstance);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeReference : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    /// <summary>Placeholder: no curves are evaluated.</summary>
    [Serializable]
    public class AnimationCurve { }

    /// <summary>Blank placeholder named by its path's last part (missing art).</summary>
    public class Sprite : Object { }

    /// <summary>Blank placeholder named by its path's last part (no sound).</summary>
    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first camera of the scene.</summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    /// <summary>Plays silently: isPlaying is true from Play until Stop or Pause.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;
        bool playing;

        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Pause() => playing = false;
        public void Stop() => playing = false;
    }
}
