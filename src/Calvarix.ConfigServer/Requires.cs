namespace Calvarix.ConfigServer
{
    using System;

    /// <summary>
    /// Ensures that arguments are valid.
    /// </summary>
    internal static class Requires
    {
        /// <summary>
        /// Validates that a method parameter is not null.
        /// </summary>
        /// <typeparam name="T">The reference type of the parameter to validate.</typeparam>
        /// <param name="value">The argument.</param>
        /// <param name="parameterName">The name of the parameter.</param>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
        internal static void NotNull<T>(T value, string parameterName)
            where T : class
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        /// <summary>
        /// Validates that a method parameter is not null, empty, or whitespace.
        /// </summary>
        /// <param name="value">The argument.</param>
        /// <param name="parameterName">The name of the parameter.</param>
        /// <exception cref="ArgumentException"><paramref name="value"/> is null, empty, or whitespace.</exception>
        internal static void NotNullOrWhitespace(string value, string parameterName)
        {
            NotNull(value, parameterName);
            // Trim removes leading and trailing whitespace, so a value such as "   " has length
            // zero and is rejected.
            if (value.Trim().Length == 0)
            {
                throw new ArgumentException($"{parameterName} cannot be null or whitespace.");
            }
        }
    }
}
