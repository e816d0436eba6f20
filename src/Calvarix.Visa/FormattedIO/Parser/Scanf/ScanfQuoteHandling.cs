/*
 * Chooses whether scanned strings are read plain or quoted.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO.Parser.Scanf
{
    public enum ScanfQuoteHandling
    {
        None,
        Quoted,
    }
}
