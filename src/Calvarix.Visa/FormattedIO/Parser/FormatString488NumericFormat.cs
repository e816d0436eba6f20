/*
 * Enumerates numeric formats a format string can select: three NR forms plus hex, octal and
 * binary.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO.Parser
{
    public enum FormatString488NumericFormat
    {
        None,
        NR1,
        NR2,
        NR3,
        Hex,
        Octal,
        Binary,
    }
}
