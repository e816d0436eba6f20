/*
 * Names what ends a scan: nothing, a linefeed, or end of input.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO.Parser.Scanf
{
    public enum ScanfStopCharacter
    {
        None,
        Linefeed,
        EndOfInput,
    }
}
