/*
 * Classifies printf tokens; Invalid is pinned to zero, so a default-initialized value reads as
 * Invalid.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    public enum PrintfTokenType
    {
        Invalid = 0,
        Literal,
        Numeric,
        NumericList,
        BinaryBlock,
        RawBinary,
        Char,
        String,
        StringList,
    }
}
