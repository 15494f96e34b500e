// Stand-in for Unity's Debug: prints to standard output with the game time and calls the log callbacks.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild { get { return Engine.DebugBuild; } }

        public static void Log(object message) { Write(LogType.Log, message, Environment.StackTrace); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, Environment.StackTrace); }
        public static void LogError(object message) { Write(LogType.Error, message, Environment.StackTrace); }

        public static void LogException(Exception exception)
        {
            Engine.Exceptions.Add(exception.GetType().Name + ": " + exception.Message);
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        internal static void Write(LogType type, object message, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "" : type + ": ";
            Print(prefix + text);
            if (type == LogType.Exception) Console.WriteLine(stack);
            Application.Logged(text, stack, type);
        }

        /// <summary>A console line stamped with the game time, as every log line is.</summary>
        internal static void Print(string text)
        {
            Console.WriteLine("[" + Time.time.ToString("0.00").PadLeft(7) + "] " + text);
        }
    }
}
