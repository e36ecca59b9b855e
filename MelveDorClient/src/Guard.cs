/*
 * Argument checks that throw the standard .NET argument exceptions, letting code in this assembly
 * reject null or too-small inputs before doing any work.
 */
using System;

namespace MelveDor.Client
{

    internal static class Guard
    {
        internal static void ThrowIfNull(object value, string paramName)
        {
            if (value == null)
                throw new ArgumentNullException(paramName);
        }

        internal static void ThrowIfLessThan(long value, long compare, string paramName)
        {
            // Only a strictly smaller value throws, so equal passes: compare 1 rejects 0 but
            // accepts 1.
            if (value < compare)
                throw new ArgumentOutOfRangeException(paramName, $"Parameter cannot be less than {compare}, current value is {value}");
        }

    }
}
