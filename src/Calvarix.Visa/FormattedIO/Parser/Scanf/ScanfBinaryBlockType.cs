/*
 * Selects a definite or indefinite binary block form when scanning input.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO.Parser.Scanf
{
    public enum ScanfBinaryBlockType
    {
        Definite,
        Indefinite,
    }
}
