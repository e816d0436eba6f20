using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Calvarix.Visa.FormattedIO.Parser
{
    /// <summary>
    /// A token that is returned by the FormatStringParser.
    /// </summary>
    [DebuggerDisplay("Text = {Text}")]
    public abstract class FormatStringToken
    {
        /// <summary>
        /// A field width value indicating that the field width was not specified in the format string. This value is used when FormatStringToken.Width, FormatStringToken.Precision, and FormatStringToken.Length is unspecified.
        /// </summary>
        public const int UnspecifiedFieldValue = -2;

        /// <summary>
        /// A field width value indicating that the field width was specified as an * in the format string and the program will specify the value in its call to an <see cref="IMessageBasedFormattedIO"/> read or write method.  This value is used when FormatStringToken.Width, FormatStringToken.Precision, and FormatStringToken.Length is variable.
        /// </summary>
        public const int VariableFieldValue = -1;

        /// <summary>
        /// The null termination character '\0' string value.
        /// </summary>
        public const char NullTerminationCharacter = '\0';

        /// <summary>
        /// The termination character '\n' string value for an indefinite length binary block that hexblock defines.
        /// </summary>
        public const char IndefiniteLengthBinaryBlockTerminationCharacter = '\n';

        /// <summary>
        /// Returns the format string that was used to create this token.
        /// </summary>
        /// <returns>The C# or shorthand VISA format string that was used to create this token.</returns>
        public abstract string ToSpecifier();

        /// <summary>
        /// Intializes a FormatStringToken.
        /// </summary>
        protected FormatStringToken() { }

        /// <summary>
        /// Intializes a FormatStringToken.
        /// </summary>
        /// <param name="match">The regular expression match instance that holds information on the text that was parsed to create this token.</param>
        protected FormatStringToken(Match match)
        {
            // Text and Position read Match, so tokens made with the parameterless constructor
            // throw on them.
            Match = match;
        }

        /// <summary>
        /// Gets the regular expression match instance that holds information on the text that was parsed to create this token.
        /// </summary>
        public Match Match { get; private set; }

        /// <summary>
        /// Gets the specifier text that was parsed to create this token.
        /// </summary>
        public string Text { get { return Match.Value; } }

        /// <summary>
        /// Gets the position in the format string where the text began that was parsed to create this token.
        /// </summary>
        public int Position { get { return Match.Index; } }
    }
}
