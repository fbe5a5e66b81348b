/*
 * Three helpers that write one line each to standard error; only WriteLineError adds the "Error: "
 * prefix.
 */
using System;

namespace Alsaren.Infrastructure
{
    /// <summary>
    /// Writes formatted log lines to the standard error stream.
    /// </summary>
    public static class Logger
    {
        public static void WriteLineError(string format, params object[] args)
        {
            // string.Format throws FormatException when the format refers to a missing argument,
            // for example "{1}" with one argument.
            Console.Error.WriteLine("Error: " + string.Format(format, args));
        }

        public static void ForceWriteLine(string format, params object[] args)
        {
            // Console.Error.WriteLine formats even when args is empty, so a literal message
            // containing braces must double them.
            Console.Error.WriteLine(format, args);
        }

        public static void ForceWriteLineIf(bool condition, string format, params object[] args)
        {
            if (condition)
            {
                ForceWriteLine(format, args);
            }
        }
    }
}
