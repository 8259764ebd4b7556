// Stand-in for the Unity engine's runtime services (UnityEngine): time, logging, application,
// input, screen, immediate-mode GUI buttons, resources, WWW, and the placeholder rendering and
// audio components (nothing is drawn or played; values are kept).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>A frame is 0.02 s of game time, scaled.</summary>
        public static float deltaTime => 0.02f * timeScale;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the host prints them.</summary>
        public static Action<string> Sink = Console.WriteLine;
        public static void Log(object message) => Sink(Convert.ToString(message, System.Globalization.CultureInfo.InvariantCulture));
        public static void LogError(object message) => Sink("Error: " + message);
        public static void LogException(Exception exception) => Sink("Exception: " + exception);
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = ".";
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit()
        {
            EngineLoop.Broadcast("OnApplicationQuit");
            EngineLoop.QuitRequested = true;
        }
        public static void LoadLevel(string name) => EngineLoop.RequestLoad(name);
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineLoop.keysDown.Contains(key);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class GUI
    {
        /// <summary>True in the frame in which the host clicks the button with this label.</summary>
        public static bool Button(Rect position, string text) => EngineLoop.guiClick == text;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Func<Object>> registry = new Dictionary<string, Func<Object>>();
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        /// <summary>The host registers what may be loaded under each path.</summary>
        public static void Register(string path, Func<Object> factory) => registry[path] = factory;
        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out Object o) && o) return o;
            if (!registry.TryGetValue(path, out Func<Object> make)) return null;
            EngineLoop.loading++;
            try { o = EngineLoop.MakeAsset(make()); } finally { EngineLoop.loading--; }
            return cache[path] = o;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    /// <summary>A real HTTP GET in the background; text is "" until it is done, and when it fails.</summary>
    public class WWW
    {
        readonly Task<string> task;
        public WWW(string url)
        {
            task = Task.Run(async () =>
            {
                // A request that runs longer than 5 s ends in the catch and leaves text as "";
                // Unity's WWW sets no such limit.
                try { using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) }) return await client.GetStringAsync(url); }
                catch (Exception) { return ""; }
            });
        }
        /// <summary>A frame takes real time while a request is pending: waits up to 20 ms for it.</summary>
        internal bool WaitFrame() => task.Wait(20);
        public string text => task.IsCompleted ? task.Result : "";
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in EngineLoop.components)
                    if (c is Camera cam && !cam.destroyed && cam.enabled && cam.CompareTag("MainCamera") && cam.gameObject.activeInHierarchy) return cam;
                return null;
            }
        }
    }

    public class RenderTexture : Object
    {
        /// <summary>
        /// Width and height are dropped; Unity's RenderTexture keeps them as properties.
        /// </summary>
        public RenderTexture(int width, int height) { }
    }

    public static class Graphics
    {
        /// <summary>Nothing is drawn.</summary>
        public static void Blit(RenderTexture source, RenderTexture dest) { }
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
    }

    public class Shader : Object
    {
        public bool isSupported { get; set; } = true;
        /// <summary>
        /// Any name gives a new shader that reports itself supported; Unity returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : ""; }
        /// <summary>
        /// The color is dropped; Unity stores it on the material.
        /// </summary>
        public void SetColor(string property, Color value) { }
        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out float f) ? f : 0f;
    }

    public class Gradient { }

    public class TrailRenderer : Component
    {
        public Gradient colorGradient;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float v) => new MinMaxCurve { constant = v };
        }
        public struct MinMaxGradient
        {
            public Color color;
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient { color = c };
        }
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startSize { get => ps.startSize; set => ps.startSize = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
        }
        MinMaxCurve startSize = 1f, startLifetime = 1f;
        MinMaxGradient startColor = Color.white;
        public MainModule main => new MainModule(this);
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called; Unity clears it when a clip that does not
        /// loop reaches its end.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }
}
