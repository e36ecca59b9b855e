/*
 * Offers error, info and warning calls that each tag the message with a level and pass it to the
 * one private Log method.
 */
using System;

namespace TelraZo.Utils
{
    public class LoggingUtils
    {
        public static void LogError(string message, Exception exception = null)
        {
            // The exception is passed on only when one is given; otherwise Log's exception
            // parameter keeps its null default.
            if (exception == null)
            {
                Log("ERROR", message);
            }
            else
            {
                Log("ERROR", message, exception);
            }
        }

        public static void LogInfo(string message)
        {
            Log("INFO", message);
        }

        public static void LogWarning(string message)
        {
            Log("WARNING", message);
        }

        private static void Log(string type, string message, Exception ex = null)
        {
        }
    }
}
