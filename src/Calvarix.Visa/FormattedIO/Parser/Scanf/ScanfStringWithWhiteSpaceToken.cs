using System.Text;
using System.Text.RegularExpressions;

namespace Calvarix.Visa.FormattedIO.Parser.Scanf
{
	/// <summary>
	/// Represents a scanf %[ ]s token for a set of string characters and an implied end set of characters.
	/// </summary>
	public class ScanfStringWithWhiteSpaceToken : ScanfStringToken
	{
		#region	Constructors.
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfStringWithWhiteSpaceToken"/> class with the specified string.
		/// </summary>
		/// <param name="match">A <see cref="Match"/> class with the parsed string index and tokenized string.</param>
		public ScanfStringWithWhiteSpaceToken(Match match) : this(ScanfTokenType.StringWithWhiteSpace, match)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfStringWithWhiteSpaceToken"/> class with the specified type and string.
		/// </summary>
		/// <param name="type">A <see cref="ScanfTokenType"/> varible containing the token type.</param>
		/// <param name="match">A <see cref="Match"/> class with the parsed string index and tokenized string.</param>
		protected ScanfStringWithWhiteSpaceToken(ScanfTokenType type, Match match) : base(type, match)
		{
		}
		
		#endregion	Constructors.

		#region	Properties.

		/// <summary>
		/// Gets and sets the set of input characters for the string.
		/// </summary>
		/// <value>The character set.</value>
		public string CharacterSet { get; set; }

		#endregion	Properties.

		#region	Methods.

		#region	ToSpecifier.

		/// <summary>
		/// Returns a string with the scanf format representation of the %[ ]s item.
		/// </summary>
		/// <returns>A string with the scanf format representation of the %[ ]s item.</returns>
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

			// The set still holds its brackets, so no type-code character follows it.
			specifier.Append(this.CharacterSet);
			
			return specifier.ToString();
		}

		#endregion	ToSpecifier.

		#endregion	Methods.
	}
}
