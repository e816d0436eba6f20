/*
 * Describes a parsed scanf token by its kind alone, with no data type, unlike the printf token.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO.Parser.Scanf
{
    public interface IScanfToken
    {
        ScanfTokenType TokenType { get; set; }
    }
}
