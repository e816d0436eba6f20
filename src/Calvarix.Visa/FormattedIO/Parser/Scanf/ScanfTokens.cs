/*
 * Token types for scanf-style specifiers. ScanfToken adds an assignment-suppression flag and a
 * token type to the shared base. The binary, string, character and numeric forms, and their list
 * variants, add the fields each specifier carries, and each ToSpecifier rebuilds specifier text
 * from those fields. In that text a '*' right after '%' marks suppressed assignment, and '#' marks
 * a width or length supplied at run time, where the printf tokens write '*'. Literal and invalid
 * tokens return their base Text unchanged.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Calvarix.Visa.FormattedIO.Parser.Scanf
{
	public abstract class ScanfToken : FormatStringToken, IScanfToken
	{
		protected ScanfToken( ScanfTokenType type, Match match )
			: base( match )
		{
			TokenType = type;
		}

		public bool SuppressAssignment { get; set; }
		public ScanfTokenType TokenType { get; set; }
	}

	/// <summary>
	/// Length starts unspecified, SizeModifier empty and ByteOrder big-endian. DataType has an
	/// internal setter, so only code in this assembly can change it.
	/// </summary>
	public abstract class ScanfBinaryToken : ScanfToken, IScanfArrayToken
	{
		protected ScanfBinaryToken( ScanfTokenType type, Match match )
			: base( type, match )
		{
			Length = FormatStringToken.UnspecifiedFieldValue;
			SizeModifier = String.Empty;
			ByteOrder = Visa.ByteOrder.BigEndian;
		}

		public System.Type DataType { get; internal set; }

		public ByteOrder ByteOrder { get; set; }

		public String SizeModifier { get; set; }

		public bool SizeModifierIsUnspecified { get { return SizeModifier.Length == 0; } }


		public long Length { get; set; }

		public bool LengthIsUnspecified { get { return Length == FormatStringToken.UnspecifiedFieldValue; } }

		public bool LengthIsVariable { get { return Length == FormatStringToken.VariableFieldValue; } }
	}

	public class ScanfBinaryBlockToken : ScanfBinaryToken
	{
		public ScanfBinaryBlockToken( Match match, char typeCode )
			: base( ScanfTokenType.BinaryBlock, match )
		{
			// DataType and SizeModifier are independent properties: setting a modifier later does
			// not change DataType, and IsFloatDataType looks only at DataType.
			DataType = typeof( byte );
			SizeModifier = String.Empty;

			TypeCode = typeCode;
		}

		/// <summary>
		/// Anything other than Single or Double counts as integer, including a null DataType.
		/// </summary>
		public bool IsIntegerDataType { get { return !IsFloatDataType; } }

		public char TypeCode { get; private set; }

		public bool IsFloatDataType { get { return DataType == typeof( System.Single ) || DataType == typeof( System.Double ); } }

		/// <summary>
		/// Writes '*' for suppression, then '#' for a variable length or the digits of a Length of
		/// zero or more, then the size modifier and the stored type code. ByteOrder is not written.
		/// A suppressed token with Length 8, "h" and 'b' gives "%*8hb".
		/// </summary>
		public override string ToSpecifier()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( '%' );
			if( SuppressAssignment )
			{
				builder.Append( '*' );
			}
			if( LengthIsVariable )
			{
				builder.Append( '#' );
			}
			else if( Length >= 0 )
			{
				builder.Append( Length );
			}
			if( !SizeModifierIsUnspecified )
			{
				builder.Append( SizeModifier );
			}
			builder.Append( TypeCode );

			return builder.ToString();
		}
	}

	public abstract class ScanfStringToken : ScanfToken
	{
		protected ScanfStringToken( ScanfTokenType tokenType, Match match )
			: base( tokenType, match )
		{
			Width = FormatStringToken.UnspecifiedFieldValue;
		}

		#region Properties

		public long Width { get; set; }

		public bool WidthIsUnspecified { get { return Width == FormatStringToken.UnspecifiedFieldValue; } }

		public bool WidthIsVariable { get { return Width == FormatStringToken.VariableFieldValue; } }

		#endregion Properties
	}

	public class ScanfCharacterToken : ScanfStringToken
	{
		public ScanfCharacterToken( Match match )
			: base( ScanfTokenType.Char, match )
		{
			StopCharacter = ScanfStopCharacter.None;
		}

		public ScanfStopCharacter StopCharacter { get; set; }

		public override string ToSpecifier()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( '%' );
			if( SuppressAssignment )
			{
				builder.Append( '*' );
			}
			if( !WidthIsUnspecified )
			{
				if( WidthIsVariable )
				{
					builder.Append( '#' );
				}
				else
				{
					builder.Append( Width );
				}
			}

			// The stop condition is encoded in the type letter itself, so Width 5 with a linefeed
			// stop gives "%5T".
			if( StopCharacter == ScanfStopCharacter.Linefeed )
			{
				builder.Append( 'T' );
			}
			else if( StopCharacter == ScanfStopCharacter.EndOfInput )
			{
				builder.Append( 't' );
			}
			else
			{
				builder.Append( 'c' );
			}

			return builder.ToString();
		}
	}

	public class ScanfInvalidToken : ScanfToken
	{
		public ScanfInvalidToken( Match match )
			: base( ScanfTokenType.Invalid, match )
		{
		}

		public char TypeCode { get; set; }

		public string Modifiers { get; set; }

		public string CharSet { get; set; }

		public override string ToSpecifier()
		{
			return Text;
		}
	}

	public class ScanfLiteralToken : ScanfToken
	{
		public ScanfLiteralToken( Match match )
			: base( ScanfTokenType.Literal, match )
		{
			// Literal text is matched but not stored, so a literal token starts with assignment
			// suppressed.
			SuppressAssignment = true;
		}

		public override string ToSpecifier()
		{
			return Text;
		}
	}

	public class ScanfNumericToken : ScanfToken
	{
		#region Constructor

		public ScanfNumericToken( Match match )
			: this( ScanfTokenType.Numeric, match )
		{
		}

		/// <summary>
		/// DataType is left null here and is set only by code inside the assembly.
		/// </summary>
		protected ScanfNumericToken( ScanfTokenType type, Match match )
			: base( type, match )
		{
			Width = FormatStringToken.UnspecifiedFieldValue;
			Ieee488Format = FormatString488NumericFormat.None;
			SizeModifier = String.Empty;
		}
		#endregion Constructor

		#region Properties

		public char TypeCode { get; set; }

		public FormatString488NumericFormat Ieee488Format { get; set; }

		public long Width { get; set; }

		public String SizeModifier { get; set; }

		public System.Type DataType { get; internal set; }


		public bool WidthIsUnspecified { get { return Width == FormatStringToken.UnspecifiedFieldValue; } }

		public bool WidthIsVariable { get { return Width == FormatStringToken.VariableFieldValue; } }

		public bool SizeModifierIsUnspecified { get { return SizeModifier.Length == 0; } }


		/// <summary>
		/// Because this negates IsFloatDataType, a null DataType reports integer while the signed
		/// and unsigned checks below both report false.
		/// </summary>
		public bool IsIntegerDataType { get { return !IsFloatDataType; } }

		public bool IsSignedIntegerDataType
		{
			get
			{
				return DataType == typeof( System.SByte ) ||
						DataType == typeof( System.Int16 ) ||
						DataType == typeof( System.Int32 ) ||
						DataType == typeof( System.Int64 );
			}
		}

		public bool IsUnsignedIntegerDataType
		{
			get
			{
				return DataType == typeof( System.Byte ) ||
						DataType == typeof( System.UInt16 ) ||
						DataType == typeof( System.UInt32 ) ||
						DataType == typeof( System.UInt64 );
			}
		}

		public bool IsFloatDataType { get { return DataType == typeof( System.Single ) || DataType == typeof( System.Double ); } }


		#endregion Properties

		#region Other methods

		public override string ToSpecifier()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( '%' );
			if( SuppressAssignment )
			{
				builder.Append( '*' );
			}
			// None writes nothing, and the width follows the format letter directly. A suppressed
			// NR2 token with Width 8, "l" and 'f' gives "%*@28lf"; these tokens have no precision
			// to write.
			switch( Ieee488Format )
			{
				case FormatString488NumericFormat.NR1:
					builder.Append( "@1" );
					break;
				case FormatString488NumericFormat.NR2:
					builder.Append( "@2" );
					break;
				case FormatString488NumericFormat.NR3:
					builder.Append( "@3" );
					break;
				case FormatString488NumericFormat.Hex:
					builder.Append( "@H" );
					break;
				case FormatString488NumericFormat.Octal:
					builder.Append( "@Q" );
					break;
				case FormatString488NumericFormat.Binary:
					builder.Append( "@B" );
					break;
			}

			if( !WidthIsUnspecified )
			{
				if( WidthIsVariable )
				{
					builder.Append( '#' );
				}
				else
				{
					builder.Append( Width );
				}
			}
			if( !SizeModifierIsUnspecified )
			{
				builder.Append( SizeModifier );
			}
			builder.Append( TypeCode );

			return builder.ToString();
		}
		#endregion Other methods
	}

	public class ScanfNumericListToken : ScanfNumericToken, IScanfArrayToken
	{
		#region Constructor

		/// <summary>
		/// Passes NumericList to the protected base constructor so TokenType differs from a plain
		/// numeric token.
		/// </summary>
		public ScanfNumericListToken( Match match )
			: base( ScanfTokenType.NumericList, match )
		{
			Length = FormatStringToken.UnspecifiedFieldValue;
		}
		#endregion Constructor

		#region Other methods

		public override string ToSpecifier()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( '%' );
			if( SuppressAssignment )
			{
				builder.Append( '*' );
			}
			switch( Ieee488Format )
			{
				case FormatString488NumericFormat.NR1:
					builder.Append( "@1" );
					break;
				case FormatString488NumericFormat.NR2:
					builder.Append( "@2" );
					break;
				case FormatString488NumericFormat.NR3:
					builder.Append( "@3" );
					break;
				case FormatString488NumericFormat.Hex:
					builder.Append( "@H" );
					break;
				case FormatString488NumericFormat.Octal:
					builder.Append( "@Q" );
					break;
				case FormatString488NumericFormat.Binary:
					builder.Append( "@B" );
					break;
			}

			if( !WidthIsUnspecified )
			{
				if( WidthIsVariable )
				{
					builder.Append( '#' );
				}
				else
				{
					builder.Append( Width );
				}
			}
			// The ',' is always written, even with no Length, between the width and the size
			// modifier. Width 4, Length 10 and type 'd' give "%4,10d", and a variable Length
			// writes '#' instead of digits.
			builder.Append( ',' );
			if( !LengthIsUnspecified )
			{
				if( LengthIsVariable )
				{
					builder.Append( '#' );
				}
				else
				{
					builder.Append( Length );
				}
			}
			if( !SizeModifierIsUnspecified )
			{
				builder.Append( SizeModifier );
			}
			builder.Append( TypeCode );

			return builder.ToString();
		}
		#endregion Other methods


		#region Properties

		public long Length { get; set; }

		public bool LengthIsUnspecified { get { return Length == FormatStringToken.UnspecifiedFieldValue; } }

		public bool LengthIsVariable { get { return Length == FormatStringToken.VariableFieldValue; } }
		#endregion Properties
	}
}
