// Stand-in for the Unity engine: random numbers, input and frame time.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random();

        // One seed gives one sequence.
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // The upper bound is excluded.
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    /// <summary>
    /// Axes and buttons are set by the host through Engine.
    /// </summary>
    public static class Input
    {
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<string> releasedButtons = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            float value;
            axes.TryGetValue(axisName, out value);
            return value;
        }

        // True only in the frame after the host released the button.
        public static bool GetButtonUp(string buttonName)
        {
            return releasedButtons.Contains(buttonName);
        }
    }

    public static class Time
    {
        // A fixed frame time, so that every run plays the same.
        public static float deltaTime = 1.0f / 60.0f;
    }
}
