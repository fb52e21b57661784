/*
 * Adds a severity label to drag-and-drop messages and writes them to the console. This happens
 * only while DragDrop.IsDiagnosticsOn is set; otherwise every call does nothing.
 */
using System;

namespace GarraTix.Windows.DragDrop.Debugging
{
    public static class Diagnostics
    {
        public static void LogInfo(string text, object param = null)
        {
            Log("DD Info: " + text, param);
        }

        public static void LogWarning(string text, object param = null)
        {
            Log("DD Warning: " + text, param);
        }

        public static void LogError(string text, object param = null)
        {
            Log("DD Error: " + text, param);
        }

        /// <summary>
        /// The three public wrappers never pass showDateTime, so through them the timestamp branch
        /// is skipped.
        /// </summary>
        private static void Log(string text, object param = null, bool showDateTime = false)
        {
            if (DragDrop.IsDiagnosticsOn)
            {
                if (showDateTime)
                    Console.Write(DateTime.Now);

                var message = text;
                // A non-null param is appended in parentheses using its ToString, so
                // LogInfo("drop", 3) prints "DD Info: drop (3)".
                if (param != null)
                    message += " (" + param + ")";

                Console.WriteLine(message);

            }
        }
    }
}
