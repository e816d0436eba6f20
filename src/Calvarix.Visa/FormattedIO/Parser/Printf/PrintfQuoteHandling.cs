/*
 * Selects no quoting, single quotes or double quotes for printf strings.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    public enum PrintfQuoteHandling
    {
        None,
        SingleQuotes,
        DoubleQuotes,
    }
}
