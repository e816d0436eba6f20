namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    /// <summary>
    /// A token that is returned by the PrintfParser for base class of PrintfBinaryBlockToken.
    /// </summary>
    public abstract class PrintfBinaryToken : PrintfToken, IPrintfArrayToken
    {
        /// <summary>
        /// Intializes a PrintfBinaryToken.
        /// </summary>
        /// <param name="type">The type of token that is being created.</param>
        /// <param name="match">The regular expression match instance that holds information on the text that was parsed to create this token.</param>
        protected PrintfBinaryToken(PrintfTokenType type, System.Text.RegularExpressions.Match match)
            : base(type, match)
        {
            // Length starts at UnspecifiedFieldValue (-2) and Length >= 0 means an explicit count;
            // binary data is big-endian unless set otherwise.
            Length = UnspecifiedFieldValue;
            ByteOrder = ByteOrder.BigEndian;
        }

        /// <summary>
        /// Gets the byte order to use for this block.
        /// </summary>
        public ByteOrder ByteOrder { get; set; }

        /// <summary>
        /// Gets the block length.
        /// </summary>
        public long Length { get; set; }

        /// <summary>
        /// Gets a value that indicates whether the length is unspecified (true) or not (false).
        /// </summary>
        public bool LengthIsUnspecified
        { get { return Length == UnspecifiedFieldValue; } }

        /// <summary>
        /// Gets a value that indicates whether the length is variable (true) or not (false). Returns true for the associated * format specifier.
        /// </summary>
        public bool LengthIsVariable
        { get { return Length == VariableFieldValue; } }
    }
}
