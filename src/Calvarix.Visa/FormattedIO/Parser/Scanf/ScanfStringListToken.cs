using System.Text;
using System.Text.RegularExpressions;

namespace Calvarix.Visa.FormattedIO.Parser.Scanf
{
	/// <summary>
	/// Represents a scanf %,s...s format token for a comma delimited list of string items.
	/// </summary>
	public class ScanfStringListToken : ScanfStringNoWhiteSpaceToken, IScanfArrayToken
	{
		#region	Constructors.
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfStringListToken"/> class with the specified string.
		/// </summary>
		/// <param name="match">A <see cref="Match"/> class with the parsed string index and tokenized string.</param>
		public ScanfStringListToken(Match match) : this(ScanfTokenType.StringList, match)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfStringListToken"/> class with the specified type and string.
		/// </summary>
		/// <param name="type">A <see cref="ScanfTokenType"/> varible containing the token type.</param>
		/// <param name="match">A <see cref="Match"/> class with the parsed string index and tokenized string.</param>
		protected ScanfStringListToken(ScanfTokenType type, Match match) : base(type, match)
		{
			// -2 marks an unspecified length, so "%,s" can be rebuilt without a count.
			this.Length = FormatStringToken.UnspecifiedFieldValue;
		}

		#endregion	Constructors.

		#region	Properties.

		/// <summary>
		/// Gets and sets the number of items in the list.
		/// </summary>
		/// <value>The list length, -1 if variable, -2 if unspecified.</value>
		public long Length { get; set; }

		/// <summary>
		/// Gets a value indicating whether the list length is unspecified.
		/// </summary>
		public bool LengthIsUnspecified
		{
			get { return this.Length == FormatStringToken.UnspecifiedFieldValue; }
		}

		/// <summary>
		/// Gets a value indicating whether the list length is variable.
		/// </summary>
		public bool LengthIsVariable
		{
			get { return this.Length == FormatStringToken.VariableFieldValue; }
		}

		#endregion	Properties.

		#region	Methods.

		#region	ToSpecifier.

		/// <summary>
		/// Returns a string with the scanf format representation of the %,s item.
		/// </summary>
		/// <returns>A string with the scanf format representation of the %,s item.</returns>
		public override string ToSpecifier()
		{
			StringBuilder specifier = new StringBuilder();

			specifier.Append('%');
			
			if (SuppressAssignment)
			{
				specifier.Append('*');
			}

			if (!WidthIsUnspecified)
			{
				if (WidthIsVariable)
				{
					specifier.Append('#');
				}
				else
				{
					specifier.Append(Width);
				}
			}

			// The comma separates width from length and is always written, since it is what marks
			// this as a list specifier.
			specifier.Append(',');

			// Output order must follow the pattern: suppression, width, comma, length, quote flag,
			// then "s". For example "%*10,#qs" parses back to the same token.
			if (!LengthIsUnspecified)
			{
				if (LengthIsVariable)
				{
					specifier.Append('#');
				}
				else
				{
					specifier.Append(Length);
				}
			}

			if (QuoteHandling == ScanfQuoteHandling.Quoted)
			{
				specifier.Append('q');
			}

			specifier.Append('s');
			
			return specifier.ToString();
		}

		#endregion	ToSpecifier.

		#endregion	Methods.
	}
}
