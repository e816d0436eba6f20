using System.Text;
using System.Text.RegularExpressions;

namespace Calvarix.Visa.FormattedIO.Parser.Scanf
{
    /// <summary>
	/// Represents a scanf %y format token for a raw binary array item.
	/// </summary>
	public class ScanfRawBinaryToken : ScanfBinaryToken
	{
		#region	Constructors.
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ScanfRawBinaryToken"/> class with the specified string.
		/// </summary>
		/// <param name="match">A <see cref="Match"/> class with the parsed string index and tokenized string.</param>
		public ScanfRawBinaryToken(Match match) : base(ScanfTokenType.RawBinary, match)
		{
		}

		#endregion	Constructors.

		#region	Methods.

		#region	ToSpecifier.

		/// <summary>
		/// Returns a string with the scanf format representation of the %y item.
		/// </summary>
		/// <returns>A string with the scanf format representation of the %y item.</returns>
		public override string ToSpecifier()
		{
			StringBuilder specifier = new StringBuilder();

			specifier.Append('%');

			if (SuppressAssignment)
			{
				specifier.Append('*');
			}

			// Each length state is checked by name, so the -1 marker for a variable length is
			// never written as a number.
			if (LengthIsVariable)
			{
				specifier.Append('#');
			}
			else if (Length >= 0)
			{
				specifier.Append(Length);
			}

			// Only little-endian is written out, so "!ob" and an unset byte order both render with
			// no byte-order marker.
			if (ByteOrder == ByteOrder.LittleEndian)
			{
				specifier.Append("!ol");
			}

			if (!SizeModifierIsUnspecified)
			{
				specifier.Append(SizeModifier);
			}

			specifier.Append('y');

			return specifier.ToString();
		}

		#endregion	ToSpecifier.

		#endregion	Methods.
    }
}
