namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    /// <summary>
    /// A token that is returned by the PrintfParser for a literal text, that is, any characters other than format specifiers.
    /// </summary>
    public class PrintfLiteralToken : PrintfToken
    {
        /// <summary>
        /// Intializes a PrintfLiteralToken.
        /// </summary>
        /// <param name="match">The regular expression match instance that holds information on the text that was parsed to create this token.</param>
        public PrintfLiteralToken(System.Text.RegularExpressions.Match match)
            : base(PrintfTokenType.Literal, match)
        { }

        /// <summary>
        /// Returns the format string that was used to create this token.
        /// </summary>
        /// <returns>The C# or shorthand VISA format string that was used to create this token.</returns>
        public override string ToSpecifier()
        {
            // Literal text is returned as it was, so an unchanged format string can be rebuilt
            // from its tokens.
            return Text;
        }
    }
}
