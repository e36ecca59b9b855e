using System;

namespace TelraZo.Utils
{
    public static class ValidationUtils
    {
        /// <summary>
        /// Rudimentary email validator but better than nothing.
        /// </summary>
        public static bool IsEmailValid(string input)
        {
            // Any text containing "@" passes, so "@" on its own counts as valid.
            if (string.IsNullOrWhiteSpace(input) || !input.Contains("@"))
            {
                return false;
            }

            return true;
        }
    }
}
