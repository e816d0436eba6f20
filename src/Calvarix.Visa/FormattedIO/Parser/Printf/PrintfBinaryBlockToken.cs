using System;
using System.Text;

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    /// <summary>
    /// A token that is returned by the PrintfParser for a binary block.
    /// </summary>
    public class PrintfBinaryBlockToken : PrintfBinaryToken
    {
        /// <summary>
        /// Intializes a PrintfBinaryBlockToken.
        /// </summary>
        /// <param name="match">The regular expression match instance that holds information on the text that was parsed to create this token.</param>
        public PrintfBinaryBlockToken(System.Text.RegularExpressions.Match match)
            : base(PrintfTokenType.BinaryBlock, match)
        {
            // Byte data with no size modifier is the default until the parser sets a wider type.
            DataType = typeof(byte); // default to byte data type
            SizeModifier = string.Empty; // default to unspecified size modifier
        }

        /// <summary>
        /// Gets the block type.
        /// </summary>
        public PrintfBinaryBlockType BlockType { get; set; }

        /// <summary>
        /// Gets the size modifier.
        /// </summary>
        public string SizeModifier { get; set; }

        /// <summary>
        /// Gets a value that indicates whether the size modifier is unspecified (true) or not (false).
        /// </summary>
        public bool SizeModifierIsUnspecified => SizeModifier.Length == 0;

        /// <summary>
        /// Gets a value that indicates if the specified numeric DataType is a signed or unsigned integer type (true) or not (false). Returns true for all <see cref="PrintfBinaryBlockToken"/> except <see cref="float"/> and <see cref="double"/>.
        /// </summary>
        public bool IsIntegerDataType => !IsFloatDataType;

        /// <summary>
        /// Gets a value that indicates if the specified numeric DataType is a floating point type (true) or not (false). Returns true for the <see cref="float"/> and <see cref="double"/> data types only.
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
            // For example, Length 4, SizeModifier "w" and a definite block give "%4wb"; an
            // unspecified length writes no digits, as in "%B".
            if (LengthIsVariable)
            {
                returnValue.Append('*');
            }
            else if (Length >= 0)
            {
                returnValue.Append(Length);
            }
            if (!SizeModifierIsUnspecified)
            {
                returnValue.Append(SizeModifier);
            }
            // Any block type other than Definite is written as 'B'.
            returnValue.Append((BlockType == PrintfBinaryBlockType.Definite) ? 'b' : 'B');
            return returnValue.ToString();
        }
    }
}
