// Stand-in for the Unity engine (UnityEngine, UnityEngine.Events, UnityEngine.UI,
// UnityEngine.SceneManagement), which can't be had here: renderers, cameras, lights, input, time,
// logging, events and scenes. Nothing is drawn; drawing calls do nothing. Input, scenes and Debug's
// output are what a host sets and reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color;
        public Material(string name, Color color) { this.name = name; this.color = color; }
    }

    public class Renderer : Behaviour
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { }
    public class Light : Behaviour { }

    public enum DepthTextureMode { None, Depth }

    public class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main =>
            Engine.Behaviours<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public enum KeyCode { Q, Space, LeftShift }

    /// <summary>Keys by the engine's names ("e", "mouse 0", "left shift"), axes by name.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), once = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector2 mouseScrollDelta;

        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKey(KeyCode key) => held.Contains(key == KeyCode.LeftShift ? "left shift" : key.ToString().ToLowerInvariant());
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;

        /// <summary>Host: the key goes down now and, unless held, up at the end of the frame.</summary>
        public static void PressKey(string name, bool hold)
        {
            if (held.Add(name)) down.Add(name);
            if (!hold) once.Add(name);
        }

        public static void ReleaseKey(string name) => held.Remove(name);
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void EndFrame()
        {
            down.Clear();
            held.ExceptWith(once);
            once.Clear();
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Clear()
        {
            EndFrame();
            held.Clear();
            axes.Clear();
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    /// <summary>Time moves on by a fixed step each frame.</summary>
    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float time => Engine.frameCount * deltaTime;
    }

    /// <summary>Writes the log to standard output, errors marked.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => LogError(exception.GetType().Name + ": " + exception.Message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ForEach(call => call());
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// Scenes the host registers in build order, each a method that builds its objects. A load
    /// asked for in one frame happens at the start of the next.
    /// </summary>
    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active;
        static int pending = -1, askedInFrame;

        public static int sceneCountInBuildSettings => scenes.Count;
        public static Scene GetActiveScene() => active;

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static void LoadScene(string sceneName) => LoadScene(scenes.FindIndex(s => s.name == sceneName));

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count)
                throw new ArgumentException("Scene is not in the build settings: " + sceneBuildIndex);
            pending = sceneBuildIndex;
            askedInFrame = Engine.frameCount;
        }

        /// <summary>Clears all but the kept objects and builds the scene; the frame then wakes it.</summary>
        internal static void LoadPending()
        {
            if (pending < 0 || askedInFrame >= Engine.frameCount) return;
            foreach (var root in Engine.objects.Where(g => g.transform.parent == null && !g.kept).ToList())
                Engine.Destroy(root);
            active = new Scene { name = scenes[pending].name, buildIndex = pending };
            pending = -1;
            scenes[active.buildIndex].build();
        }
    }
}
