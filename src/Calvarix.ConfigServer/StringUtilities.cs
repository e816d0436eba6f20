namespace Calvarix.ConfigServer
{
    /// <summary>
    /// Private string utilities. Used so the config server assembly does not need to depend on any
    /// other CALVARIX assemblies.
    /// </summary>
    internal static class StringUtilities
    {
        /// <summary>
        /// Determines if a string is empty, null or consists of whitespace.
        /// </summary>
        /// <param name="value">The string to test.</param>
        /// <returns>True if <paramref name="value"/> is null, empty, or consists of whitespace.</returns>
        internal static bool IsNullOrWhiteSpace(string value)
        {
            // This is written out by hand so this assembly needs no other CALVARIX assemblies. A
            // null value counts as whitespace.
            if (value == null)
            {
                return true;
            }

            // An empty string skips the loop and returns true.
            for (var i = 0; i < value.Length; i++)
            {
                if (!char.IsWhiteSpace(value[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
