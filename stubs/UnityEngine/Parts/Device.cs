// Stand-in for UnityEngine's audio, immediate-mode GUI and Handheld (no Unity here: no sound, no
// drawing, no vibration). Each records what was asked of it so the player and tests can read it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;

        /// <summary>
        /// Stand-in record: how many times Play was called.
        /// </summary>
        [field: NonSerialized]
        public int playCount { get; private set; }

        public void Play()
        {
            playCount++;
        }
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUI
    {
        /// <summary>
        /// Stand-in record: the texts of the labels drawn this frame (cleared as a frame starts).
        /// </summary>
        public static readonly List<string> Labels = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style) => Labels.Add(text);

        /// <summary>
        /// Called by the host as each frame starts.
        /// </summary>
        internal static void BeginFrame() => Labels.Clear();
    }

    public class Handheld
    {
        /// <summary>
        /// Stand-in record: how many times the device was asked to vibrate.
        /// </summary>
        public static int VibrateCount { get; internal set; }

        public static void Vibrate() => VibrateCount++;
    }
}
