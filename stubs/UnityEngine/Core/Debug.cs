// Stand-in for Unity's Debug: prints to standard output with the game time and calls the log callbacks.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild { get { return Engine.DebugBuild; } }

        public static void Log(object message) { Write(LogType.Log, message, Environment.StackTrace); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, Environment.StackTrace); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, message, Environment.StackTrace); }
        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(Exception exception)
        {
            Engine.Exceptions.Add(exception.GetType().Name + ": " + exception.Message);
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        internal static void Write(LogType type, object message, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "" : type + ": ";
            Console.WriteLine("[" + Time.time.ToString("0.00").PadLeft(7) + "] " + prefix + text);
            if (type == LogType.Exception) Console.WriteLine(stack);
            Application.Logged(text, stack, type);
        }
    }
}
