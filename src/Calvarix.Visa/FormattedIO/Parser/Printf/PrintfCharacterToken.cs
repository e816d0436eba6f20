using System;
using System.Text;

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    /// <summary>
    /// A token that is returned by the PrintfParser for a single character.
    /// </summary>
    public class PrintfCharacterToken : PrintfToken
    {
        /// <summary>
        /// Intializes a PrintfCharacterToken.
        /// </summary>
        /// <param name="match">The regular expression match instance that holds information on the text that was parsed to create this token.</param>
        public PrintfCharacterToken(System.Text.RegularExpressions.Match match) : this(PrintfTokenType.Char, match) { }

        /// <summary>
        /// Intializes a PrintfCharacterToken. This method is called by this instance as part of the constructor and by the PrintfStringToken to initialize the common fields.
        /// </summary>
        /// <param name="tokenType">The type of token that is being created.</param>
        /// <param name="match">The regular expression match instance that holds information on the text that was parsed to create this token.</param>
        protected PrintfCharacterToken(PrintfTokenType tokenType, System.Text.RegularExpressions.Match match)
            : base(tokenType, match)
        {
            // Both start at UnspecifiedFieldValue (-2), so ToSpecifier writes neither unless the
            // parser sets them.
            Width = UnspecifiedFieldValue;
            Precision = UnspecifiedFieldValue;
            Alignment = PrintfAlignment.RightJustified;
        }

        /// <summary>
        /// Gets the justification mode, either right-justified (the default) or left-justified.
        /// </summary>
        public PrintfAlignment Alignment { get; set; }

        /// <summary>
        /// Gets the field width.
        /// </summary>
        public long Width { get; set; }

        /// <summary>
        /// Gets the field precision.
        /// </summary>
        public long Precision { get; set; }

        /// <summary>
        /// Gets a value that indicates whether the value was unspecified (true) or not (false).
        /// </summary>
        public bool WidthIsUnspecified
        { get { return Width == UnspecifiedFieldValue; } }

        /// <summary>
        /// Gets a value that indicates whether the value was specified as * (true) or not (false).
        /// </summary>
        public bool WidthIsVariable
        { get { return Width == VariableFieldValue; } }

        /// <summary>
        /// Gets a value that indicates whether the value was unspecified (true) or not (false).
        /// </summary>
        public bool PrecisionIsUnspecified
        { get { return Precision == UnspecifiedFieldValue; } }

        /// <summary>
        /// Gets a value that indicates whether the value was specified as * (true) or not (false).
        /// </summary>
        public bool PrecisionIsVariable
        { get { return Precision == VariableFieldValue; } }

        /// <summary>
        /// Returns the format string that was used to create this token.
        /// </summary>
        /// <returns>The C# or shorthand VISA format string that was used to create this token.</returns>
        public override string ToSpecifier()
        {
            StringBuilder returnValue = new StringBuilder();
            returnValue.Append('%');

            // flags
            if (Alignment == PrintfAlignment.LeftJustified)
            {
                returnValue.Append('-');
            }

            // width
            if (!WidthIsUnspecified)
            {
                if (WidthIsVariable)
                {
                     returnValue.Append('*');
                }
                else
                {
                    returnValue.Append(Width);
                }
            }

            // precision
            if (!PrecisionIsUnspecified)
            {
                // For example, left-justified, width 5 and variable precision give "%-5.*c".
                if (PrecisionIsVariable)
                {
                    returnValue.Append(".*");
                }
                else
                {
                    returnValue.Append('.');
                    returnValue.Append(Precision);
                }
            }

            // type
            returnValue.Append('c');
            return returnValue.ToString();
        }
    }
}
