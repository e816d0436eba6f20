using System;
using System.Text;

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    /// <summary>
    /// A token that is returned by the PrintfParser for a numeric value array or list.
    /// </summary>
    public class PrintfNumericListToken : PrintfNumericToken, IPrintfArrayToken
    {
        /// <summary>
        /// Intializes a PrintfNumericListToken.
        /// </summary>
        /// <param name="match">The regular expression match instance that holds information on the text that was parsed to create this token.</param>
        public PrintfNumericListToken(System.Text.RegularExpressions.Match match)
            : base(PrintfTokenType.NumericList, match)
        {
            // The list length starts at UnspecifiedFieldValue (-2), separate from width and
            // precision.
            Length = UnspecifiedFieldValue;
        }

        /// <summary>
        /// Returns the format string that was used to create this token.
        /// </summary>
        /// <returns>The C# or shorthand VISA format string that was used to create this token.</returns>
        public override string ToSpecifier()
        {
            StringBuilder returnValue = new StringBuilder();
            returnValue.Append('%');

            //Flags
            if (Alignment == PrintfAlignment.LeftJustified)
            {
                returnValue.Append('-');
            }
            if (ForceLeadingSign)
            {
                returnValue.Append('+');
            }
            if (Padding == PrintfPadding.Zeroes)
            {
                returnValue.Append('0');
            }
            switch (Ieee488Format)
            {
                case FormatString488NumericFormat.NR1: returnValue.Append("@1"); break;
                case FormatString488NumericFormat.NR2: returnValue.Append("@2"); break;
                case FormatString488NumericFormat.NR3: returnValue.Append("@3"); break;
                case FormatString488NumericFormat.Hex: returnValue.Append("@H"); break;
                case FormatString488NumericFormat.Octal: returnValue.Append("@Q"); break;
                case FormatString488NumericFormat.Binary: returnValue.Append("@B"); break;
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

            // The comma is always written, even with no length, and marks this as a list; for
            // example, length 10, modifier "h" and 'd' give "%,10hd", and an unspecified length
            // gives "%,d".
            returnValue.Append(',');

            // length
            if (!LengthIsUnspecified)
            {
                if (LengthIsVariable)
                {
                    returnValue.Append('*');
                }
                else
                {
                    returnValue.Append(Length);
                }
            }

            if (!SizeModifierIsUnspecified)
            {
                returnValue.Append(SizeModifier);
            }

            // type
            returnValue.Append(TypeCode);
            return returnValue.ToString();
        }

        /// <summary>
        /// Gets the array/list length.
        /// </summary>
        public long Length { get; set; }

        /// <summary>
        /// Gets a value that indicates whether the value was unspecified (true) or not (false).
        /// </summary>
        public bool LengthIsUnspecified
        { get { return Length == UnspecifiedFieldValue; } }

        /// <summary>
        /// Gets a value that indicates whether the value was specified as * (true) or not (false).
        /// </summary>
        public bool LengthIsVariable
        { get { return Length == VariableFieldValue; } }
    }
}
