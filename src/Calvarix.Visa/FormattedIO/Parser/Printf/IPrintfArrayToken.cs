/*
 * Describes a printf token for an array, whose element count may be fixed, unspecified or
 * variable.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    public interface IPrintfArrayToken : IPrintfToken
    {
        long Length { get; set; }
        bool LengthIsUnspecified { get; }
        bool LengthIsVariable { get; }
    }
}
