using System;
using System.Text;

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    /// <summary>
    /// A token that is returned by the PrintfParser for a numeric value scalar.
    /// </summary>
    public class PrintfNumericToken : PrintfToken
    {
        /// <summary>
        /// Intializes a PrintfNumericToken.
        /// </summary>
        /// <param name="match">The regular expression match instance that holds information on the text that was parsed to create this token.</param>
        public PrintfNumericToken(System.Text.RegularExpressions.Match match) : this(PrintfTokenType.Numeric, match) { }

        /// <summary>
        /// Intializes a PrintfNumericToken. This method is called by this instance as part of the constructor and by the PrintfNumericListToken to initialized the common fields.
        /// </summary>
        /// <param name="type">The type of token that is being created.</param>
        /// <param name="match">The regular expression match instance that holds information on the text that was parsed to create this token.</param>
        protected PrintfNumericToken(PrintfTokenType type, System.Text.RegularExpressions.Match match)
            : base(type, match)
        {
            Width = UnspecifiedFieldValue;
            Precision = UnspecifiedFieldValue;
            // Defaults: right-justified, space padding, no '+' and no IEEE 488.2 format, so
            // ToSpecifier writes no flags for them.
            Ieee488Format = FormatString488NumericFormat.None;
            Alignment = PrintfAlignment.RightJustified;
            Padding = PrintfPadding.Spaces;
            ForceLeadingSign = false;
            SizeModifier = string.Empty;
        }

        /// <summary>
        /// Gets the type code. The type code is the format specifier type character: 'd', 'i', 'o', 'u', 'x', 'X', 'e', 'E', 'f', 'F', 'g', or 'G'.
        /// </summary>
        public char TypeCode { get; set; }

        /// <summary>
        /// Gets the IEEE 488.2 numeric encoding format option.
        /// </summary>
        public FormatString488NumericFormat Ieee488Format { get; set; }

        /// <summary>
        /// Gets the justification mode, either right-justified (the default) or left-justified.
        /// </summary>
        public PrintfAlignment Alignment { get; set; }

        /// <summary>
        /// Gets the padding mode, zero values are added or spaces added (the default) to the number to justify the number.
        /// </summary>
        public PrintfPadding Padding { get; set; }

        /// <summary>
        /// Gets a value that indicates whether to always include positive signs before numbers (true) or not (false).
        /// </summary>
        public bool ForceLeadingSign { get; set; }

        /// <summary>
        /// Gets the field width.
        /// </summary>
        public long Width { get; set; }

        /// <summary>
        /// Gets the field precision.
        /// </summary>
        public long Precision { get; set; }

        /// <summary>
        /// Gets the size modifier.
        /// </summary>
        public string SizeModifier { get; set; }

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
        /// Gets a value that indicates whether the size modifier was unspecified (true) or not (false).
        /// </summary>
        public bool SizeModifierIsUnspecified => SizeModifier.Length == 0;

        /// <summary>
        /// Gets a value that indicates if the data type is a integer type (true) or not (false).
        /// </summary>
        public bool IsIntegerDataType => !IsFloatDataType;

        /// <summary>
        /// Gets a value that indicates if the data type is a signed integer type (true) or not (false).
        /// </summary>
        public bool IsSignedIntegerDataType => ((DataType == typeof(sbyte)) || (DataType == typeof(short)) || (DataType == typeof(int)) || (DataType == typeof(long)));

        /// <summary>
        /// Gets a value that indicates if the data type is an unsigned integer type (true) or not (false).
        /// </summary>
        public bool IsUnsignedIntegerDataType => (DataType == typeof(byte)) || (DataType == typeof(ushort)) || (DataType == typeof(uint)) || (DataType == typeof(ulong));

        /// <summary>
        /// Gets a value that indicates if the data type is a floating point type (true) or not (false).
        /// </summary>
        public bool IsFloatDataType => ((DataType == typeof(Single)) || (DataType == typeof(Double)));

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
            if (ForceLeadingSign)
            {
                returnValue.Append('+');
            }
            if (Padding == PrintfPadding.Zeroes)
            {
                returnValue.Append('0');
            }
            // None and any unlisted value add nothing.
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

            // For example, width 8, precision 3, modifier "l" and type 'f' give "%8.3lf".
            if (!SizeModifierIsUnspecified)
            {
                returnValue.Append(SizeModifier);
            }

            // type
            returnValue.Append(TypeCode);
            return returnValue.ToString();
        }
    }
}
