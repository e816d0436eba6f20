/*
 * Selects a definite or indefinite binary block form for printf output.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    public enum PrintfBinaryBlockType
    {
        Definite,
        Indefinite,
    }
}
