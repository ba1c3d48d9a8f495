// Stand-in for UnityEngine.Debug (Unity engine): prints to stdout and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only the one-argument overloads exist, unlike Unity, which also takes a context object and
    /// has LogFormat variants.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, "[Log] ", ToText(message), Environment.StackTrace);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, "[Warning] ", ToText(message), Environment.StackTrace);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, "[Error] ", ToText(message), Environment.StackTrace);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, "[Exception] ", exception.GetType().Name + ": " + exception.Message,
                exception.StackTrace ?? Environment.StackTrace, exception.ToString());
        }

        private static string ToText(object message)
        {
            return message == null ? "null" : message.ToString();
        }

        private static void Write(LogType type, string prefix, string condition, string stackTrace, string printed = null)
        {
            Console.WriteLine(prefix + (printed ?? condition));
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
