// Stand-in for UnityEngine's Debug (the engine is not rebuilt): log lines go to Console.Error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object p_message) => Write("Log", p_message);

        public static void LogWarning(object p_message) => Write("Warning", p_message);

        public static void LogError(object p_message) => Write("Error", p_message);

        // As Unity's console shows it: the exception's type and message, then its stack trace.
        public static void LogException(Exception p_exception) => Write("Exception", $"{p_exception.GetType().Name}: {p_exception.Message}\n{p_exception.StackTrace}");

        private static void Write(string p_level, object p_message)
        {
            Console.Error.WriteLine($"[{p_level}] {p_message}");
        }
    }
}
