/*
 * Holds a parsed %y raw-binary specifier and rebuilds its text. ToSpecifier writes the length ('*'
 * when variable, digits when zero or more), "!ol" only for little-endian order, the size modifier,
 * then 'y'. Length 4, little-endian order and "h" give "%4!olhy".
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
	public class PrintfRawBinaryToken : PrintfBinaryToken
	{
		public PrintfRawBinaryToken( Match match )
			: base( PrintfTokenType.RawBinary, match )
		{
			SizeModifier = String.Empty;
		}

		public String SizeModifier { get; set; }

		public bool SizeModifierIsUnspecified { get { return SizeModifier.Length == 0; } }

		public override string ToSpecifier()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( '%' );
			if( LengthIsVariable )
			{
				builder.Append( '*' );
			}
			else if( Length >= 0 )
			{
				builder.Append( Length );
			}

			// Big-endian order writes nothing, so a parsed "!ob" does not appear in the rebuilt
			// text.
			if( ByteOrder == Visa.ByteOrder.LittleEndian )
			{
				builder.Append( "!ol" );
			}

			if( !SizeModifierIsUnspecified )
			{
				builder.Append( SizeModifier );
			}
			builder.Append( 'y' );

			return builder.ToString();
		}
	}
}
