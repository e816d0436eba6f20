using System;

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    /// <summary>
    /// A token that is returned by the PrintfParser.
    /// </summary>
    public abstract class PrintfToken : FormatStringToken, IPrintfToken
    {
        /// <summary>
        /// Intializes a PrintfToken.
        /// </summary>
        /// <param name="type">The type of token that is being created.</param>
        /// <param name="match">The regular expression match instance that holds information on the text that was parsed to create this token.</param>
        protected PrintfToken(PrintfTokenType type, System.Text.RegularExpressions.Match match)
            : base(match)
        {
            // TokenType and DataType are both settable after construction; the parser may refine
            // them.
            TokenType = type;
        }

        /// <summary>
        /// Gets the type of token.
        /// </summary>
        public PrintfTokenType TokenType { get; set; }

        /// <summary>
        /// Gets the type of the value that is used when the token is executed.
        /// </summary>
        public Type DataType { get; set; }
    }
}
