/*
 * Writes a message to the console and, when an exception is given, writes the exception's text on
 * the next line.
 */
using System;

namespace GarraTix.Windows.DragDrop.Debugging
{
    static class DebugHelper
    {
        public static void Log(string text, Exception ex = null)
        {
            Console.WriteLine(text);

            if (ex != null)
                Console.WriteLine(ex);
        }
    }
}
