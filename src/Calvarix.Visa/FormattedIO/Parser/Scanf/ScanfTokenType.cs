/*
 * Classifies scanf tokens, splitting strings into forms with and without white space; Invalid,
 * first, is the default value.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO.Parser.Scanf
{
    public enum ScanfTokenType
    {
        Invalid,
        Literal,
        Numeric,
        NumericList,
        BinaryBlock,
        RawBinary,
        Char,
        StringNoWhiteSpace,
        StringWithWhiteSpace,
        StringList,
    }
}
