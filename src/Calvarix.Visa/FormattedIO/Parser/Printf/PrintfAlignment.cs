/*
 * Chooses whether printf output is left- or right-justified.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    public enum PrintfAlignment
    {
        LeftJustified,
        RightJustified,
    }
}
