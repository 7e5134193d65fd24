// Stand-in for UnityEngine's Debug (the engine is not rebuilt): log lines go to Console.Error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object p_message) => Write("Log", p_message);

        public static void LogWarning(object p_message) => Write("Warning", p_message);

        public static void LogError(object p_message) => Write("Error", p_message);

        private static void Write(string p_level, object p_message)
        {
            Console.Error.WriteLine($"[{p_level}] {p_message}");
        }
    }
}
