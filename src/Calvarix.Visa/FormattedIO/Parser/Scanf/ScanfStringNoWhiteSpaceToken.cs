using System.Text;
using System.Text.RegularExpressions;

namespace Calvarix.Visa.FormattedIO.Parser.Scanf
{
	/// <summary>
	/// Represents a scanf %s item for a string token.
	/// </summary>
	public class ScanfStringNoWhiteSpaceToken : ScanfStringToken
	{
		#region	Constructors.
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfStringNoWhiteSpaceToken"/> class with the specified string.
		/// </summary>
		/// <param name="match">A <see cref="Match"/> class with the parsed string index and tokenized string.</param>
		public ScanfStringNoWhiteSpaceToken(Match match) : this(ScanfTokenType.StringNoWhiteSpace, match)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfStringNoWhiteSpaceToken"/> class with the specified type and string.
		/// </summary>
		/// <param name="type">A <see cref="ScanfTokenType"/> varible containing the token type.</param>
		/// <param name="match">A <see cref="Match"/> class with the parsed string index and tokenized string.</param>
		protected ScanfStringNoWhiteSpaceToken(ScanfTokenType type, Match match) : base(type, match)
		{
			// Quoting stays off unless the parser finds "q" or "Q" in the specifier.
			this.QuoteHandling = ScanfQuoteHandling.None;
		}

		#endregion	Constructors.

		#region	Properties.

		/// <summary>
		/// Gets and sets the string quote handling specified by the format.
		/// </summary>
		/// <value>The quote handling.</value>
		public ScanfQuoteHandling QuoteHandling { get; set; }

		#endregion	Properties.

		#region	Methods.

		#region	ToSpecifier.

		/// <summary>
		/// Returns a string with the scanf format representation of the %s item.
		/// </summary>
		/// <returns>A string with the scanf format representation of the %s item.</returns>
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

			// Uppercase "Q" is accepted on input but always written back as "q", so the output may
			// differ from the original text.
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
