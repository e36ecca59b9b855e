/*
 * Treats an email as valid when it is non-blank and contains '@', so 'a@' passes; no other format
 * check is made.
 */
using System;

namespace TelraZo.Utils
{
    public static class ValidationUtils
    {
        public static bool IsEmailValid(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return false;
            }

            if (!input.Contains("@"))
            {
                return false;
            }

            return true;
        }
    }
}
