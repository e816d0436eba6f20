/*
 * Selects zeroes or spaces as the printf padding character.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    public enum PrintfPadding
    {
        Zeroes,
        Spaces,
    }
}
