/*
 * Formats an exception for logging as its source label followed by the exception's full text.
 */
using System;

namespace ZaltaLin.Service.Helper.Utilities
{
    /// <summary>
    /// Shared helper functions.
    /// </summary>
    public class HelperFunctions
    {
        public static HelperFunctions Instance { get; } = new HelperFunctions();

        public string GetExceptionLog(string source, Exception exception)
        {
            // The exception's string form includes its type, message and stack trace.
            return $"{source}: {exception}";
        }
    }
}
