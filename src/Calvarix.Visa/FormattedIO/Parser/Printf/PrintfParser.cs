/*
 * Turns a printf-style format string into an ordered list of tokens. One regular expression splits
 * the text into literal runs and % specifiers. Parse sends each match to a handler chosen by the
 * named group that matched. Each handler copies the captured flags, width, precision, length, size
 * modifier and type code onto a new token, works out the token's .NET data type, and appends it,
 * throwing FormatException for combinations it does not map. ParseSpecifier runs the same path on
 * a single specifier. The static read-only regex is the class's only state.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
	public static class PrintfParser
	{
		/// <summary>
		/// Accepts text that must hold exactly one token. Empty text, or text such as "%" that no
		/// alternative matches, yields no tokens and a FormatException, as does a first token that
		/// is an invalid specifier. Plain text with no '%' comes back as a single literal token.
		/// Anything after the first token gives ArgumentException, even a literal: "%d V" yields a
		/// numeric and a literal token.
		/// </summary>
		public static PrintfToken ParseSpecifier( string specifier )
		{
			IList<PrintfToken> tokens = Parse( specifier );
			if( tokens == null || tokens.Count == 0 || tokens[ 0 ] is PrintfInvalidToken )
			{
				throw new FormatException( String.Format( System.Globalization.CultureInfo.CurrentCulture, FormatStringParserErrors.InvalidFormatSpecifier, specifier ) );
			}
			if( tokens.Count > 1 )
			{
				throw new ArgumentException( String.Format( System.Globalization.CultureInfo.CurrentCulture, FormatStringParserErrors.TooManyFormatSpecifiers, specifier ) );
			}
			return tokens[ 0 ];
		}

		/// <summary>
		/// Regex.Matches tries the alternatives in pattern order at each position and skips
		/// characters where none match. So a '%' with no type-code letter before the next '%' or
		/// the end is dropped, and the text after it becomes a literal. Invalid specifiers do not
		/// throw here; they are returned as PrintfInvalidToken entries. Handlers can still throw
		/// FormatException for size modifiers, and Int32.Parse can throw OverflowException. A null
		/// format makes Regex.Matches throw ArgumentNullException.
		/// </summary>
		public static IList<PrintfToken> Parse( string format )
		{
			List<PrintfToken> tokens = new List<PrintfToken>();
			// Names such as flags, width, length and typeCode occur in several alternatives. .NET
			// merges same-named groups, and only those inside the alternative that matched report
			// Success, so the handlers read them by name alone.
			foreach( Match match in _parser.Matches( format ) )
			{
				if( match.Length > 0 )
				{
					if( match.Groups[ "literalChars" ].Success )
					{
						ParseLiteralToken( match, tokens );
					}
					else if( match.Groups[ "number" ].Success )
					{
						ParseNumericToken( match, tokens );
					}
					else if( match.Groups[ "numberList" ].Success )
					{
						ParseNumericListToken( match, tokens );
					}
					else if( match.Groups[ "binaryBlock" ].Success )
					{
						ParseBinaryBlockToken( match, tokens );
					}
					else if( match.Groups[ "rawBinary" ].Success )
					{
						ParseRawBinaryToken( match, tokens );
					}
					else if( match.Groups[ "char" ].Success )
					{
						ParseCharacterToken( match, tokens );
					}
					else if( match.Groups[ "string" ].Success )
					{
						ParseStringToken( match, tokens );
					}
					else if( match.Groups[ "stringList" ].Success )
					{
						ParseStringListToken( match, tokens );
					}
					else if( match.Groups[ "invalidSpecifier" ].Success )
					{
						ParseInvalidToken( match, tokens );
					}
					else
					{
						// Each alternative is a named top-level group, so this branch is reached
						// only if the pattern gains an alternative with no branch above.
						throw new FormatException( String.Format( System.Globalization.CultureInfo.CurrentCulture, FormatStringParserErrors.UnrecognizedFormatStringTokenType, match.Value ) );
					}
				}
			}
			// Returned as an array, so the IList is fixed-size and Add or Remove on it throws
			// NotSupportedException.
			return tokens.ToArray();
		}

		/// <summary>
		/// Order decides overlaps. Literal runs and the "%%" escape come first, so "%%" never
		/// starts a specifier. number precedes numberList, which is reached only when a ',' follows
		/// the width or precision, as in "%5,3d". invalidSpecifier takes a '%' whose text up to the
		/// first type-code letter fits no earlier form: "%5zd" gives modifiers "5z" and type code
		/// 'd'. IgnorePatternWhitespace drops the layout spaces, while each \s* allows spaces
		/// inside a specifier.
		/// </summary>
		private static readonly Regex _parser = new Regex(
			@"
				(?<literalChars> [^%]+|(%%)) |
				
				(?<number> % \s*
					(?<flags> (\+ ((\-0)|(0?\-?))?) | (\- ((\+0)|(0?\+?))?) | (0 ((\+\-)|(\-?\+?))?) )?  \s*	# Stricter matching of flags allows at most one each of [0+-], in any order
					(?<IeeeType> @[123HQB])? \s* 
					(?<width> \d+|\*)? \s*
					(\. (?<precision> \d+|\*))? \s*
					(?<sizeModifier> [hlL]|(ll))? \s* 
					(?<typeCode> [dDiIoOuUxXfeEgG])) |

				(?<numberList> %  \s*
					(?<flags> (\+ ((\-0)|(0?\-?))?) | (\- ((\+0)|(0?\+?))?) | (0 ((\+\-)|(\-?\+?))?) )?  \s*	# Stricter matching of flags allows at most one each of [0+-], in any order
					(?<IeeeType> @[123HQB])? \s* 
					(?<width> \d+|\*)? \s* 
					(\. (?<precision> \d+|\*))? \s* 
					(?<delimiter> ,) \s*
					(?<length> \d+|\*)? \s* 
					(?<sizeModifier> [hlL]|(ll))? \s* 
					(?<typeCode> [dDiIoOuUxXfeEgG])) |

				(?<binaryBlock> % \s* 
					(?<length> \d+|\*)? \s* 
					(?<sizeModifier> [hlLzZ])? \s* 
					(?<typeCode> [bB])) |

				(?<rawBinary> % \s* 
					(?<length> \d+|\*)? \s* 
					(?<byteOrder> (!ol) | (!ob) )? \s*
					(?<sizeModifier> [hl]|(ll))? \s* 
				 	(?<typeCode> y)) |

				(?<char> % \s* 
					(?<flags> (\+\-)|(\-\+?))?  \s*		# Stricter matching of flags allows at most one each of [+-], in any order
					(?<width> \d+|\*)? \s* 
					(\. (?<precision> \d+|\*))? \s*
					(?<typeCode> c)) |

				(?<string> % \s*
					(?<flags> (\+\-)|(\-\+?))?  \s*		# Stricter matching of flags allows at most one each of [+-], in any order
					(?<width> \d+|\*)? \s* 
					(\. (?<precision> \d+|\*))? \s*
					(?<quotes>q|Q)? \s*
					(?<typeCode> s)) |

				(?<stringList> % \s*
					(?<flags> (\+\-)|(\-\+?))?  \s*		# Stricter matching of flags allows at most one each of [+-], in any order
					(?<width> \d+|\*)? \s* 
					(\. (?<precision> \d+|\*))? \s*
					(?<delimiter> ,) \s*
					(?<length> \d+|\*)? \s* 
					(?<quotes>q|Q)? \s*
					(?<typeCode> s)) |

				(?<invalidSpecifier> (?<!%) % \s* 
					(?<modifiers> [^%]*?) \s*
					(?<typeCode> [dDiIoOuUxXfeEgG] | y | [bB] | c | s))
				
				", RegexOptions.IgnorePatternWhitespace );

		#region Handlers for each token type

		/// <summary>
		/// Literal runs, including the "%%" escape, become one token each with no further parsing.
		/// </summary>
		private static void ParseLiteralToken( Match match, List<PrintfToken> tokens )
		{
			PrintfLiteralToken token = new PrintfLiteralToken( match );
			tokens.Add( token );
		}

		/// <summary>
		/// A plain numeric specifier has no length, so the shared overload below does all the
		/// remaining work.
		/// </summary>
		private static void ParseNumericToken( Match match, List<PrintfToken> tokens )
		{
			PrintfNumericToken token = new PrintfNumericToken( match );
			ParseNumericToken( match, tokens, token );
		}

		private static void ParseNumericListToken( Match match, List<PrintfToken> tokens )
		{
			PrintfNumericListToken token = new PrintfNumericListToken( match );
			// Without a length group, Length keeps the default the token's constructor sets. "*"
			// maps to FormatStringToken.VariableFieldValue.
			if( match.Groups[ "length" ].Success )
			{
				if( match.Groups[ "length" ].Value == "*" )
				{
					token.Length = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Length = Int32.Parse( match.Groups[ "length" ].Value, System.Globalization.CultureInfo.InvariantCulture );
				}
			}

			ParseNumericToken( match, tokens, token );
		}

		/// <summary>
		/// Shared by numeric and numeric-list tokens. It fills the common fields, derives DataType,
		/// and adds the token only after every check passes, so a throw leaves no half-built entry
		/// in tokens.
		/// </summary>
		private static void ParseNumericToken( Match match, List<PrintfToken> tokens, PrintfNumericToken token )
		{
			token.TypeCode = match.Groups[ "typeCode" ].Value[ 0 ];

			// '-' wins over '0': with flags "-0" the token becomes left-justified and keeps its
			// default padding. '+' is recorded independently of both.
			if( match.Groups[ "flags" ].Success )
			{
				if( match.Groups[ "flags" ].Value.IndexOf( '+' ) >= 0 )
				{
					token.ForceLeadingSign = true;
				}
				if( match.Groups[ "flags" ].Value.IndexOf( '-' ) >= 0 )
				{
					token.Alignment = PrintfAlignment.LeftJustified;
				}
				else if( match.Groups[ "flags" ].Value.IndexOf( '0' ) >= 0 )
				{
					token.Padding = PrintfPadding.Zeroes;
				}
			}


			if( match.Groups[ "IeeeType" ].Success )
			{
				// The group text is '@' followed by one character, so index 1 selects the format.
				// The regex admits only 1, 2, 3, H, Q and B.
				switch( match.Groups[ "IeeeType" ].Value[ 1 ] )
				{
					case '1':
						token.Ieee488Format = FormatString488NumericFormat.NR1;
						break;
					case '2':
						token.Ieee488Format = FormatString488NumericFormat.NR2;
						break;
					case '3':
						token.Ieee488Format = FormatString488NumericFormat.NR3;
						break;
					case 'H':
						token.Ieee488Format = FormatString488NumericFormat.Hex;
						break;
					case 'Q':
						token.Ieee488Format = FormatString488NumericFormat.Octal;
						break;
					case 'B':
						token.Ieee488Format = FormatString488NumericFormat.Binary;
						break;
					default:
						break;
				}
			}

			// A '*' width is stored as VariableFieldValue. Digits are parsed with the invariant
			// culture, and a run too long for Int32 throws OverflowException out of Parse.
			if( match.Groups[ "width" ].Success )
			{
				if( match.Groups[ "width" ].Value == "*" )
				{
					token.Width = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Width = Int32.Parse( match.Groups[ "width" ].Value, System.Globalization.CultureInfo.InvariantCulture );
				}
			}
			if( match.Groups[ "precision" ].Success )
			{
				if( match.Groups[ "precision" ].Value == "*" )
				{
					token.Precision = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Precision = Int32.Parse( match.Groups[ "precision" ].Value, System.Globalization.CultureInfo.InvariantCulture );
				}
			}
			if( match.Groups[ "sizeModifier" ].Success )
			{
				token.SizeModifier = match.Groups[ "sizeModifier" ].Value;
			}


			// Float codes accept no modifier or l/L, and both map to double. "h" and "ll", which
			// the regex also admits here, throw, so "%hf" fails.
			if( IsFloatTypeCode( token.TypeCode ) )
			{
				if( token.SizeModifier.Length == 0 )
				{
					token.DataType = typeof( double );
				}
				else if( token.SizeModifier == "l" || token.SizeModifier == "L" )
				{
					token.DataType = typeof( double );
				}
				else
				{
					throw new FormatException( String.Format( System.Globalization.CultureInfo.CurrentCulture, FormatStringParserErrors.InvalidSizeModifier, token.SizeModifier, token.TypeCode ) );
				}
			}
			else if( IsIntegerTypeCode( token.TypeCode ) )
			{
				if( token.SizeModifier.Length == 0 )
				{
					token.DataType = IsSignedIntegerTypeCode( token.TypeCode ) ? typeof( System.Int64 ) : typeof( System.UInt64 );
				}
				else if( token.SizeModifier == "b" )
				{
					token.DataType = IsSignedIntegerTypeCode( token.TypeCode ) ? typeof( System.SByte ) : typeof( System.Byte );
				}
				else if( token.SizeModifier == "h" )
				{
					token.DataType = IsSignedIntegerTypeCode( token.TypeCode ) ? typeof( System.Int16 ) : typeof( System.UInt16 );
				}
				else if( token.SizeModifier == "l" )
				{
					token.DataType = IsSignedIntegerTypeCode( token.TypeCode ) ? typeof( System.Int32 ) : typeof( System.UInt32 );
				}
				else if( token.SizeModifier == "ll" )
				{
					token.DataType = IsSignedIntegerTypeCode( token.TypeCode ) ? typeof( System.Int64 ) : typeof( System.UInt64 );
				}
				else
				{
					throw new FormatException( String.Format( System.Globalization.CultureInfo.CurrentCulture, FormatStringParserErrors.InvalidSizeModifier, token.SizeModifier, token.TypeCode ) );
				}
			}
			else
			{
				// Reached only for a type code that neither helper lists; every code the regex
				// admits is listed, so this guards tokens built elsewhere.
				throw new FormatException( String.Format( System.Globalization.CultureInfo.CurrentCulture, FormatStringParserErrors.UnrecognizedFormatSpecifierTypeCode, token.TypeCode ) );
			}

			tokens.Add( token );
		}

		/// <summary>
		/// Uppercase B becomes an Indefinite block and lowercase b a Definite one. The size
		/// modifier picks the element type: none gives Byte, h UInt16, l UInt32, z Single and Z
		/// Double. "L", which the regex allows, throws with the type code in the message. "%4hb"
		/// gives a definite block of length 4 with UInt16 elements.
		/// </summary>
		private static void ParseBinaryBlockToken( Match match, List<PrintfToken> tokens )
		{
			PrintfBinaryBlockToken token = new PrintfBinaryBlockToken( match );

			if( match.Groups[ "typeCode" ].Value[ 0 ] == 'B' )
			{
				token.BlockType = PrintfBinaryBlockType.Indefinite;
			}
			else
			{
				token.BlockType = PrintfBinaryBlockType.Definite;
			}

			if( match.Groups[ "length" ].Success )
			{
				if( match.Groups[ "length" ].Value == "*" )
				{
					token.Length = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Length = Int32.Parse( match.Groups[ "length" ].Value, System.Globalization.CultureInfo.InvariantCulture );
				}
			}
			if( match.Groups[ "sizeModifier" ].Success )
			{
				token.SizeModifier = match.Groups[ "sizeModifier" ].Value;
			}


			if( token.SizeModifier.Length == 0 )
			{
				token.DataType = typeof( System.Byte );
			}
			else if( token.SizeModifier == "h" )
			{
				token.DataType = typeof( System.UInt16 );
			}
			else if( token.SizeModifier == "l" )
			{
				token.DataType = typeof( System.UInt32 );
			}
			else if( token.SizeModifier == "z" )
			{
				token.DataType = typeof( System.Single );
			}
			else if( token.SizeModifier == "Z" )
			{
				token.DataType = typeof( System.Double );
			}
			else
			{
				throw new FormatException( String.Format( System.Globalization.CultureInfo.CurrentCulture, FormatStringParserErrors.InvalidSizeModifier, token.SizeModifier, match.Groups[ "typeCode" ].Value ) );
			}

			tokens.Add( token );
		}

		/// <summary>
		/// Byte order is set only when "!ol" (little-endian) or "!ob" (big-endian) appears;
		/// otherwise the token keeps its constructed order. No size modifier, h, l and ll give
		/// Byte, UInt16, UInt32 and UInt64, so "%2!obly" describes two big-endian UInt32 elements.
		/// </summary>
		private static void ParseRawBinaryToken( Match match, List<PrintfToken> tokens )
		{
			PrintfRawBinaryToken token = new PrintfRawBinaryToken( match );

			if( match.Groups[ "length" ].Success )
			{
				if( match.Groups[ "length" ].Value == "*" )
				{
					token.Length = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Length = Int32.Parse( match.Groups[ "length" ].Value, System.Globalization.CultureInfo.InvariantCulture );
				}
			}

			if( match.Groups[ "byteOrder" ].Success )
			{
				if( match.Groups[ "byteOrder" ].Value == "!ol" )
				{
					token.ByteOrder = Visa.ByteOrder.LittleEndian;
				}
				else if( match.Groups[ "byteOrder" ].Value == "!ob" )
				{
					token.ByteOrder = Visa.ByteOrder.BigEndian;
				}
			}

			if( match.Groups[ "sizeModifier" ].Success )
			{
				token.SizeModifier = match.Groups[ "sizeModifier" ].Value;
			}


			if( token.SizeModifier.Length == 0 )
			{
				token.DataType = typeof( System.Byte );
			}
			else if( token.SizeModifier == "h" )
			{
				token.DataType = typeof( System.UInt16 );
			}
			else if( token.SizeModifier == "l" )
			{
				token.DataType = typeof( System.UInt32 );
			}
			else if( token.SizeModifier == "ll" )
			{
				token.DataType = typeof( System.UInt64 );
			}
			else
			{
				throw new FormatException( String.Format( System.Globalization.CultureInfo.CurrentCulture, FormatStringParserErrors.InvalidSizeModifier, token.SizeModifier, "y" ) );
			}

			tokens.Add( token );
		}

		/// <summary>
		/// Every flags form the char pattern admits contains '-', so a matched flags group alone
		/// means left-justified. A '+' is accepted but changes nothing on the token.
		/// </summary>
		private static void ParseCharacterToken( Match match, List<PrintfToken> tokens )
		{
			PrintfCharacterToken token = new PrintfCharacterToken( match );

			if( match.Groups[ "flags" ].Success )
			{
				token.Alignment = PrintfAlignment.LeftJustified;
			}

			if( match.Groups[ "width" ].Success )
			{
				if(	match.Groups[ "width" ].Value == "*" )
				{
					token.Width = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Width = Int32.Parse( match.Groups[ "width" ].Value, System.Globalization.CultureInfo.InvariantCulture );
				}
			}
			if( match.Groups[ "precision" ].Success )
			{
				if( match.Groups[ "precision" ].Value == "*" )
				{
					token.Precision = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Precision = Int32.Parse( match.Groups[ "precision" ].Value, System.Globalization.CultureInfo.InvariantCulture );
				}
			}

			tokens.Add( token );
		}

		private static void ParseStringToken( Match match, List<PrintfToken> tokens )
		{
			PrintfStringToken token = new PrintfStringToken( match );

			ParseStringToken( match, tokens, token );
		}

		/// <summary>
		/// The length is read first; the shared string overload then sets the remaining fields and
		/// appends the token.
		/// </summary>
		private static void ParseStringListToken( Match match, List<PrintfToken> tokens )
		{
			PrintfStringListToken token = new PrintfStringListToken( match );

			if( match.Groups[ "length" ].Success )
			{
				if( match.Groups[ "length" ].Value == "*" )
				{
					token.Length = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Length = Int32.Parse( match.Groups[ "length" ].Value, System.Globalization.CultureInfo.InvariantCulture );
				}
			}

			ParseStringToken( match, tokens, token );
		}

		/// <summary>
		/// Shared by string and string-list tokens, and as with characters any matched flags mean
		/// left-justified. q selects single quotes and Q double quotes; with no quotes group the
		/// token keeps its constructed setting.
		/// </summary>
		private static void ParseStringToken( Match match, List<PrintfToken> tokens, PrintfStringToken token )
		{
			if( match.Groups[ "flags" ].Success )
			{
				token.Alignment = PrintfAlignment.LeftJustified;
			}

			if( match.Groups[ "width" ].Success )
			{
				if( match.Groups[ "width" ].Value == "*" )
				{
					token.Width = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Width = Int32.Parse( match.Groups[ "width" ].Value, System.Globalization.CultureInfo.InvariantCulture );
				}
			}
			if( match.Groups[ "precision" ].Success )
			{
				if( match.Groups[ "precision" ].Value == "*" )
				{
					token.Precision = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Precision = Int32.Parse( match.Groups[ "precision" ].Value, System.Globalization.CultureInfo.InvariantCulture );
				}
			}
			if( match.Groups[ "quotes" ].Success )
			{
				if( match.Groups[ "quotes" ].Value == "q" )
				{
					token.QuoteHandling = PrintfQuoteHandling.SingleQuotes;
				}
				else if( match.Groups[ "quotes" ].Value == "Q" )
				{
					token.QuoteHandling = PrintfQuoteHandling.DoubleQuotes;
				}
			}

			tokens.Add( token );
		}

		/// <summary>
		/// Stores the raw modifier text and type code without throwing, so Parse still returns
		/// every token. Only ParseSpecifier turns such a first token into an exception.
		/// </summary>
		private static void ParseInvalidToken( Match match, List<PrintfToken> tokens )
		{
			PrintfInvalidToken token = new PrintfInvalidToken( match );
			token.Modifiers = match.Groups[ "modifiers" ].Value;
			token.TypeCode = match.Groups[ "typeCode" ].Value[ 0 ];

			tokens.Add( token );
		}
		#endregion

		#region Type code helpers

		/// <summary>
		/// Case-sensitive membership tests on fixed letter sets. The integer and float sets share
		/// no letter, so the order in which ParseNumericToken checks them does not change the
		/// result.
		/// </summary>
		private static bool IsIntegerTypeCode( char typeCode )
		{
			return "diouxDIOUX".IndexOf( typeCode ) >= 0;
		}

		private static bool IsSignedIntegerTypeCode( char typeCode )
		{
			return "diDI".IndexOf( typeCode ) >= 0;
		}

		private static bool IsFloatTypeCode( char typeCode )
		{
			return "efgEFG".IndexOf( typeCode ) >= 0;
		}

		#endregion
	}
}
