/*
 * Each public method passes a level label ('ERROR', 'INFO' or 'WARNING') and the message to the
 * private Log; LogError forwards the exception only when one is given.
 */
using System;


namespace TelraZo.Utils
{
    public class LoggingUtils
    {
        public static void LogError(string message, Exception exception = null)
        {
            if (exception != null)
            {
                Log("ERROR", message, exception);
            }
            else
            {
                Log("ERROR", message);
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
