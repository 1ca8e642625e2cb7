// Stand-in for Unity's engine services (UnityEngine): Time, the legacy Input, Cursor, Debug, Application,
// SceneManager, UnityEvent and the serialization attributes. Written from Unity's documented behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>Stand-in for the one keyboard and mouse: the host presses and releases keys and moves the mouse.</summary>
    public static class Device
    {
        internal static readonly HashSet<KeyCode> held = new(), previous = new();

        /// <summary>The mouse's position in screen pixels.</summary>
        public static Vector2 mousePosition;

        /// <summary>How far the mouse moved this frame; cleared after the frame.</summary>
        public static Vector2 mouseDelta;

        public static void Press(KeyCode key) => held.Add(key);
        public static void Release(KeyCode key) => held.Remove(key);

        internal static bool Down(KeyCode key) => held.Contains(key) && !previous.Contains(key);

        internal static void EndFrame()
        {
            previous.Clear();
            previous.UnionWith(held);
            mouseDelta = Vector2.zero;
        }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Device.held.Contains(key);

        /// <summary>True only in the frame the key went down.</summary>
        public static bool GetKeyDown(KeyCode key) => Device.Down(key);
    }

    public enum KeyCode
    {
        Backspace, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        A, C, D, E, Q, S, W, Z, Mouse0,
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message, Object context) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>False once Quit has been called.</summary>
        public static bool isPlaying { get; private set; } = true;

        public static void Quit() => isPlaying = false;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;

        public static void LoadScene(string sceneName) => active.name = sceneName;
        public static Scene GetActiveScene() => active;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}
