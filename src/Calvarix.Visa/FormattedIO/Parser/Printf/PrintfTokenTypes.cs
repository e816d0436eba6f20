/*
 * Token types for %s and the comma-delimited string-list form, filled by the printf parser and
 * able to rebuild their specifier text. The list token extends the string token with a Length that
 * starts unspecified, where variable means '*'. Both ToSpecifier methods write alignment, width,
 * precision and quote letter in the order the parser's pattern expects. The output therefore
 * parses back to the same alignment, width, precision, length and quoting.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
	public class PrintfStringToken : PrintfCharacterToken
	{
		#region Constructor

		public PrintfStringToken( Match match )
			: this( PrintfTokenType.String, match )
		{
		}

		/// <summary>
		/// Protected so the list subclass can pass its own token type. Quoting starts as None until
		/// the parser sees q or Q.
		/// </summary>
		protected PrintfStringToken( PrintfTokenType type, Match match )
			: base( type, match )
		{
			QuoteHandling = PrintfQuoteHandling.None;
		}

		#endregion Constructor

		#region Properties

		public PrintfQuoteHandling QuoteHandling { get; set; }

		#endregion Properties

		#region Other methods

		public override string ToSpecifier()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( '%' );
			if( Alignment == PrintfAlignment.LeftJustified )
			{
				builder.Append( '-' );
			}
			if( !WidthIsUnspecified )
			{
				if( WidthIsVariable )
				{
					builder.Append( '*' );
				}
				else
				{
					builder.Append( Width );
				}
			}

			if( !PrecisionIsUnspecified )
			{
				if( PrecisionIsVariable )
				{
					builder.Append( ".*" );
				}
				else
				{
					builder.Append( '.' );
					builder.Append( Precision );
				}
			}

			if( QuoteHandling == PrintfQuoteHandling.SingleQuotes )
			{
				builder.Append( 'q' );
			}
			else if( QuoteHandling == PrintfQuoteHandling.DoubleQuotes )
			{
				builder.Append( 'Q' );
			}
			builder.Append( 's' );

			return builder.ToString();
		}

		#endregion Other methods
	}

	public class PrintfStringListToken : PrintfStringToken, IPrintfArrayToken
	{
		#region Constructor

		public PrintfStringListToken( Match match )
			: this( PrintfTokenType.StringList, match )
		{
		}

		protected PrintfStringListToken( PrintfTokenType type, Match match )
			: base( type, match )
		{
			Length = FormatStringToken.UnspecifiedFieldValue;
		}
		#endregion Constructor

		#region Properties

		public long Length { get; set; }

		public bool LengthIsUnspecified { get { return Length == FormatStringToken.UnspecifiedFieldValue; } }

		public bool LengthIsVariable { get { return Length == FormatStringToken.VariableFieldValue; } }
		#endregion Properties

		#region Other methods

		public override string ToSpecifier()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( '%' );
			if( Alignment == PrintfAlignment.LeftJustified )
			{
				builder.Append( '-' );
			}
			if( !WidthIsUnspecified )
			{
				if( WidthIsVariable )
				{
					builder.Append( '*' );
				}
				else
				{
					builder.Append( Width );
				}
			}

			if( !PrecisionIsUnspecified )
			{
				if( PrecisionIsVariable )
				{
					builder.Append( ".*" );
				}
				else
				{
					builder.Append( '.' );
					builder.Append( Precision );
				}
			}
			// The ',' is written even when Length is unspecified, because the string-list pattern
			// requires the delimiter. Width 10, a variable precision, Length 3 and double quotes
			// give "%10.*,3Qs".
			builder.Append( ',' );
			if( !LengthIsUnspecified )
			{
				if( LengthIsVariable )
				{
					builder.Append( '*' );
				}
				else
				{
					builder.Append( Length );
				}
			}
			if( QuoteHandling == PrintfQuoteHandling.SingleQuotes )
			{
				builder.Append( 'q' );
			}
			else if( QuoteHandling == PrintfQuoteHandling.DoubleQuotes )
			{
				builder.Append( 'Q' );
			}
			builder.Append( 's' );

			return builder.ToString();
		}

		#endregion Other methods
	}
}
