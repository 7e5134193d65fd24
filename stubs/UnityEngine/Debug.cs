// Stand-in for UnityEngine's Debug (the engine is not rebuilt): log lines go to a settable writer (Console.Error by default).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        // The host may redirect the log (not Unity API).
        public static TextWriter Writer { get; set; } = Console.Error;

        public static void Log(object p_message) => Write("Log", p_message, null);

        public static void Log(object p_message, Object p_context) => Write("Log", p_message, p_context);

        public static void LogWarning(object p_message) => Write("Warning", p_message, null);

        public static void LogWarning(object p_message, Object p_context) => Write("Warning", p_message, p_context);

        public static void LogError(object p_message) => Write("Error", p_message, null);

        public static void LogError(object p_message, Object p_context) => Write("Error", p_message, p_context);

        public static void LogException(Exception p_exception) => Write("Exception", p_exception, null);

        private static void Write(string p_level, object p_message, Object p_context)
        {
            string context = ReferenceEquals(p_context, null) ? string.Empty : $" [{p_context.name}]";
            Writer.WriteLine($"[{p_level}] {p_message}{context}");
        }
    }
}
