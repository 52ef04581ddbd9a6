// Stand-in for Unity's engine: Screen, QualitySettings, Handheld, LayerMask, immediate-mode GUI holders, editor attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 in this stub, while Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public enum ShadowQuality { Disable, HardOnly, All }

    public static class SystemInfo
    {
        public static int processorCount => Environment.ProcessorCount;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
    }

    public static class QualitySettings
    {
        static int level = 1;
        public static ShadowQuality shadows = ShadowQuality.All;
        public static string[] names => new[] { "Low", "Medium", "High" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, names.Length - 1);
    }

    public static class Handheld
    {
        public static int VibrateCount { get; private set; }
        /// <summary>
        /// Only counts calls and nothing vibrates, unlike Unity on a handheld device.
        /// </summary>
        public static void Vibrate() => VibrateCount++;
    }

    public struct LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        /// <summary>
        /// An unknown name is added as a new layer while fewer than 32 exist, where Unity returns
        /// -1 for a layer not set up in the project.
        /// </summary>
        public static int NameToLayer(string name)
        {
            int i = layers.IndexOf(name);
            if (i >= 0 || string.IsNullOrEmpty(name)) return i;
            if (layers.Count >= 32) return -1;
            layers.Add(name);
            return layers.Count - 1;
        }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }
    public class GUIStyleState { public Color textColor; }
    public class GUISkin { public GUIStyle box = new GUIStyle(); }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        // Pressed when the mouse button comes up inside it this frame (GUI space: y down from the top).
        public static bool Button(Rect r, string text) => Input.GetMouseButtonUp(0) && r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        /// <summary>
        /// Draws nothing here, where Unity draws it.
        /// </summary>
        public static void Label(Rect r, string text, GUIStyle style) { }
        public static void Box(Rect r, string text, GUIStyle style) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }
}
