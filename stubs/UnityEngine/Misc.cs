// Stand-in for the Unity engine (not Unity's code): Debug, Gizmos, GUI, Screen, AudioListener, the
// attributes and the small enums the game uses. Nothing is drawn and no GUI runs: Debug.Log* write a
// line to the console, Gizmos and Debug.DrawLine do nothing, GUI.HorizontalSlider returns its value.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine("Log: " + message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GUI
    {
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1280 by 720 in this stub, where Unity reports the size of
        /// the current screen or window in pixels.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static bool showCursor { get; set; } = true;
    }

    public static class AudioListener
    {
        /// <summary>
        /// This stub only stores the flag, while Unity pauses and resumes audio when it is set.
        /// </summary>
        public static bool pause { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type requiredComponent;
        public RequireComponent(Type requiredComponent) { this.requiredComponent = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class RangeAttribute : PropertyAttribute
    {
        internal readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum WrapMode { Default = 0, Once = 1 }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public enum KeyCode
    {
        Return = 13, Escape = 27, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, H = 104,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, JoystickButton7 = 337,
    }
}
