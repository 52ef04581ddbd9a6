// Stand-in for Unity's engine: Input, fed by the host (touches, mouse, keys, axes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Semicolon, UpArrow, DownArrow, LeftArrow, RightArrow, Escape, Space, Return
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public float deltaTime, pressure;
        public TouchPhase phase;
        public int tapCount;
    }

    public static class Input
    {
        static Touch[] fed = new Touch[0];
        static readonly Dictionary<KeyCode, int> keys = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>
        {
            [";"] = KeyCode.Semicolon, ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow,
            ["right"] = KeyCode.RightArrow, ["escape"] = KeyCode.Escape, ["space"] = KeyCode.Space, ["return"] = KeyCode.Return
        };
        static bool mouseFed, mouseNow, mousePrev;

        public static void FeedTouches(Touch[] touches) => fed = touches ?? new Touch[0];
        public static void FeedKeyDown(KeyCode key) => keys[key] = Time.frameCount + 1;
        public static void FeedMouse(Vector3 pos, bool down) { mousePosition = pos; mouseFed = down; }
        public static void FeedAxis(string axisName, float value) => axes[axisName] = value;

        public static Touch[] touches => (Touch[])fed.Clone();
        public static int touchCount => fed.Length;
        public static Touch GetTouch(int index) => fed[index];
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Always LandscapeLeft in this stub, whatever the device, while Unity reports the device's
        /// actual orientation.
        /// </summary>
        public static DeviceOrientation deviceOrientation => DeviceOrientation.LandscapeLeft;
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is tracked here, so any other button gives false, whereas Unity also
        /// reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseNow && !mousePrev;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseNow && mousePrev;
        /// <summary>
        /// True only on the frame a key was fed, the same as GetKeyDown, unlike Unity, where GetKey
        /// stays true for every frame the key is held.
        /// </summary>
        public static bool GetKey(string name) => Key(name, 0);
        public static bool GetKeyDown(string name) => Key(name, 0);
        public static bool GetKeyUp(string name) => Key(name, 1);
        public static bool GetKeyDown(KeyCode key) => keys.TryGetValue(key, out var f) && Time.frameCount == f;
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0f;

        static bool Key(string name, int after)
        {
            KeyCode k;
            if (!names.TryGetValue(name, out k) && !(name.Length == 1 && char.IsLetter(name[0]) && Enum.TryParse(name, true, out k))) return false;
            return keys.TryGetValue(k, out var f) && Time.frameCount == f + after;
        }

        internal static void NextFrame() { mousePrev = mouseNow; mouseNow = mouseFed; }
        internal static void Reset()
        {
            fed = new Touch[0]; keys.Clear(); axes.Clear();
            mouseFed = mouseNow = mousePrev = false; mousePosition = Vector3.zero;
        }
    }
}
