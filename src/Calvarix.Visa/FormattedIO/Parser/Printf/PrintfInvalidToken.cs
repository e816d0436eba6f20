namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    /// <summary>
    /// A token that is returned by the PrintfParser for a format specifier that does not correspond to a recognized C# or shorthand format type.
    /// </summary>
    public class PrintfInvalidToken : PrintfToken
    {
        /// <summary>
        /// Intializes a PrintfInvalidToken.
        /// </summary>
        /// <param name="match">The regular expression match instance that holds information on the text that was parsed to create this token.</param>
        public PrintfInvalidToken(System.Text.RegularExpressions.Match match)
            : base(PrintfTokenType.Invalid, match)
        { }

        /// <summary>
        /// Gets the unrecognized type code, that is, the format specifier type character that was parsed.
        /// </summary>
        public char TypeCode { get; set; }

        /// <summary>
        /// Gets the flags and other format specifiers that were originally parsed from the format string.
        /// </summary>
        public string Modifiers { get; set; }

        /// <summary>
        /// Returns the format string that was used to create this token.
        /// </summary>
        /// <returns>The C# or shorthand VISA format string that was used to create this token.</returns>
        public override string ToSpecifier()
        {
            // The original text is returned as it was, since the type code was not recognized and
            // cannot be rebuilt.
            return Text;
        }
   }
}
