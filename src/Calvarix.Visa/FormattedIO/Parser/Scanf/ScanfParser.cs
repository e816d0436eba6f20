/*
 * Turns a scanf-style format string into an ordered list of tokens, using one regular expression
 * whose named alternatives each describe one kind of item. Parse walks the matches from left to
 * right and picks the handler for the alternative that matched. Each handler copies the captured
 * groups (suppression, width, length, size modifier and others) onto a new token and appends it to
 * the shared list. Numeric items and numeric lists share one helper, and so do plain strings and
 * string lists, so each list form only sets its count before delegating. ParseSpecifier runs Parse
 * and accepts the result only when it holds exactly one valid token.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Calvarix.Visa.FormattedIO.Parser.Scanf
{
    /// <summary>
	/// Static class for parsing a C scanf format string.
	/// </summary>
	public static class ScanfParser
	{
		#region	Private Fields

		/// <summary>
		/// IgnorePatternWhitespace makes the layout spaces in the pattern insignificant, so
		/// whitespace inside a specifier is allowed only through the explicit \s* steps. At each
		/// position the alternatives are tried in order, so each single form comes before its comma
		/// list form: "%5d" matches number, while "%5,3d" fails number at the comma and falls to
		/// numberList. A "%%" is taken as literal text. invalidSpecifier comes last, and its lazy
		/// modifiers group takes any other text between a % and a known type code, so "%5.2d" gives
		/// modifiers "5.2" and type code d.
		/// </summary>
		private static readonly Regex _parser = new Regex(@"
				(?<literalChars> [^%]+|(%%)) |
				
				(?<number> % \s*
					(?<suppress> \*)?  \s*
					(?<IeeeType> @[123HQB])? \s* 
					(?<width> \d+|\#)? \s*
					(?<sizeModifier> [hlL]|(ll))? \s* 
					(?<typeCode> [dDiIoOuUxXfeEgG])) |

				(?<numberList> %  \s*
					(?<suppress> \*)?  \s*
					(?<IeeeType> @[123HQB])? \s* 
					(?<width> \d+|\#)? \s*
					(?<delimiter> ,) \s*
					(?<length> \d+|\#)? \s* 
					(?<sizeModifier> [hlL]|(ll))? \s* 
					(?<typeCode> [dDiIoOuUxXfeEgG])) |

				(?<binaryBlock> % \s* 
					(?<suppress> \*)?  \s*
					(?<length> \d+|\#)? \s* 
					(?<sizeModifier> [hlLzZ])? \s* 
					(?<typeCode> [bB])) |

				(?<rawBinary> % \s* 
					(?<suppress> \*)?  \s*
					(?<length> \d+|\#)? \s* 
					(?<byteOrder> (!ol) | (!ob) )? \s*
					(?<sizeModifier> [hl]|(ll))? \s* 
 					(?<typeCode> y)) |

				(?<char> % \s* 
					(?<suppress> \*)?  \s*
					(?<width> \d+|\#)? \s* 
					(?<typeCode> [cTt])) |

				(?<stringNoWhitespace> % \s* 
					(?<suppress> \*)?  \s*
					(?<width> \d+|\#)? \s* 
					(?<quotes>q|Q)? \s*
					(?<typeCode> s)) |

				(?<stringWithWhitespace> % \s* 
					(?<suppress> \*)?  \s*
					(?<width> \d+|\#)? \s* 
					(?<charSet> \[ \^? [^\]]* \])) |

				(?<stringList> % \s*
					(?<suppress> \*)?  \s*
					(?<width> \d+|\#)? \s* 
					(?<delimiter> ,) \s*
					(?<length> \d+|\#)? \s* 
					(?<quotes>q|Q)? \s*
					(?<typeCode> s)) |

				(?<invalidSpecifier> (?<!%) % \s* 
					(?<modifiers> [^%]*?) \s*
					(?<typeCode> [dDiIoOuUxXfeEgG] | y | [bB] | c | s | (\[ \^? [^\]]* \]) ))

				", RegexOptions.IgnorePatternWhitespace);

		#endregion

		#region	Static Methods

		/// <summary>
		/// Parses a specific scanf format specifier.
		/// </summary>
		/// <param name="specifier">The format specifier to be parsed.</param>
		/// <returns>A <see cref="ScanfToken"/> class that represents the parsed specifier.</returns>
		/// <exception cref="FormatException"/>
		/// <exception cref="ArgumentException">The <paramref name="specifier"/> parameter contains more than one format string token.</exception>
		public static ScanfToken ParseSpecifier(string specifier)
		{
			IList<ScanfToken> tokens = Parse(specifier);
			
			// A format with no tokens, or one whose first token is invalid, is rejected as a bad
			// specifier. This test runs first, so "%5.2d %d" reports the invalid form rather than
			// too many tokens.
			if (tokens == null || tokens.Count == 0 || tokens[0] is ScanfInvalidToken)
			{
				throw new FormatException(String.Format(CultureInfo.InvariantCulture, FormatStringParserErrors.InvalidFormatSpecifier, specifier));
			}
            else if (tokens.Count > 1)
            {
                // Text around the specifier also counts as a token, so "%d V" (a number token plus
                // the literal " V") is refused here.
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, FormatStringParserErrors.TooManyFormatSpecifiers, specifier));
            }

			return tokens[0];
		}

		/// <summary>
		/// Parses the specified format string into an ordered list of tokens.
		/// </summary>
		/// <param name="format">A C format string.</param>
		/// <returns>An ordered list of <see cref="ScanfToken"/> items.</returns>
		public static IList<ScanfToken> Parse(string format)
		{
			List<ScanfToken> tokens = new List<ScanfToken>();
			
			// Matches do not overlap and come back in the order they appear in the format, so the
			// token list keeps that order.
			foreach (Match match in _parser.Matches(format))
			{
				if (match.Length != 0)
				{
					// Only one alternative takes part in any match, so exactly one of these
					// top-level groups succeeds and the order of the tests does not change the
					// result.
					if (match.Groups["literalChars"].Success)
					{
						ParseLiteralToken(match, tokens);
					}
					else if (match.Groups["number"].Success)
					{
						ParseNumericToken(match, tokens);
					}
					else if (match.Groups["numberList"].Success)
					{
						ParseNumericListToken(match, tokens);
					}
					else if (match.Groups["binaryBlock"].Success)
					{
						ParseBinaryBlockToken(match, tokens);
					}
					else if (match.Groups["rawBinary"].Success)
					{
						ParseRawBinaryToken(match, tokens);
					}
					else if (match.Groups["char"].Success)
					{
						ParseCharacterToken(match, tokens);
					}
					else if (match.Groups["stringNoWhitespace"].Success)
					{
						ParseStringNoWhitespaceToken(match, tokens);
					}
					else if (match.Groups["stringWithWhitespace"].Success)
					{
						ParseStringWithWhitespaceToken(match, tokens);
					}
					else if (match.Groups["stringList"].Success)
					{
						ParseStringListToken(match, tokens);
					}
					else if (match.Groups["invalidSpecifier"].Success)
					{
						ParseInvalidToken(match, tokens);
					}
					else
					{
						throw new FormatException(String.Format(CultureInfo.CurrentCulture, FormatStringParserErrors.UnrecognizedFormatStringTokenType, match.Value));
					}
				}
			}

			return tokens;
		}

		private static void ParseLiteralToken(Match match, List<ScanfToken> tokens)
		{
			ScanfLiteralToken token = new ScanfLiteralToken(match);
			tokens.Add(token);
		}

		private static void ParseNumericToken(Match match, List<ScanfToken> tokens)
		{
			ScanfNumericToken token = new ScanfNumericToken(match);
			// The single form has no count. The shared overload below sets the type code, flags,
			// width, modifier and data type, and adds the token.
			ParseNumericToken(match, tokens, token);
		}

		private static void ParseNumericListToken(Match match, List<ScanfToken> tokens)
		{
			ScanfNumericListToken token = new ScanfNumericListToken(match);

			// Length is set only when a count was written. "#" marks a count supplied at run time;
			// digits are parsed with the invariant culture, so "%,10d" gives 10. A digit run too
			// large for int makes int.Parse throw OverflowException.
			if (match.Groups["length"].Success)
			{
				if (match.Groups["length"].Value == "#")
				{
					token.Length = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Length = int.Parse(match.Groups["length"].Value, CultureInfo.InvariantCulture);
				}
			}

			ParseNumericToken(match, tokens, token);
		}

		private static void ParseNumericToken(Match match, List<ScanfToken> tokens, ScanfNumericToken token)
		{
			// The regex guarantees a non-empty type code here, so Value[0] is its only character.
			token.TypeCode = match.Groups["typeCode"].Value[0];

			if (match.Groups["suppress"].Success)
			{
				token.SuppressAssignment = true;
			}

			if (match.Groups["IeeeType"].Success)
			{
				// Value[1] is the character after '@', so "@2" selects NR2. The regex admits only
				// the six characters handled below.
				switch (match.Groups["IeeeType"].Value[1])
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
				}
			}

			// Width follows the same rule as length: "#" for a run-time value, otherwise a parsed
			// count, such as 8 from "%8d".
			if (match.Groups["width"].Success)
			{
				if (match.Groups["width"].Value == "#")
				{
					token.Width = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Width = int.Parse(match.Groups["width"].Value, CultureInfo.InvariantCulture);
				}
			}
			
			if (match.Groups["sizeModifier"].Success)
			{
				token.SizeModifier = match.Groups["sizeModifier"].Value;
			}

			// The data type comes from the type code and the modifier together. "%f" gives float
			// and "%lf" or "%Lf" gives double, while "%hf" or "%llf" throws FormatException and
			// adds no token.
			if (IsFloatTypeCode(token.TypeCode))
			{
				if (token.SizeModifier.Length == 0)
				{
					token.DataType = typeof(float);
				}
				else if (token.SizeModifier == "l" || token.SizeModifier == "L")
				{
					token.DataType = typeof(double);
				}
				else
				{
					throw new FormatException(String.Format(CultureInfo.CurrentCulture, FormatStringParserErrors.InvalidSizeModifier, token.SizeModifier, token.TypeCode));
				}
			}
			else if (IsIntegerTypeCode(token.TypeCode))
			{
				// With no modifier, integers are 64-bit: "%d" gives long and "%u" gives ulong. "h"
				// gives a 16-bit type, "l" a 32-bit type and "ll" a 64-bit type, each signed only
				// for d and i.
				if (token.SizeModifier.Length == 0)
				{
					token.DataType = IsSignedIntegerTypeCode(token.TypeCode) ? typeof(long) : typeof(ulong);
				}
				else if (token.SizeModifier == "b")
				{
					token.DataType = IsSignedIntegerTypeCode(token.TypeCode) ? typeof(sbyte) : typeof(byte);
				}
				else if (token.SizeModifier == "h")
				{
					token.DataType = IsSignedIntegerTypeCode(token.TypeCode) ? typeof(short) : typeof(ushort);
				}
				else if (token.SizeModifier == "l")
				{
					token.DataType = IsSignedIntegerTypeCode(token.TypeCode) ? typeof(int) : typeof(uint);
				}
				else if (token.SizeModifier == "ll")
				{
					token.DataType = IsSignedIntegerTypeCode(token.TypeCode) ? typeof(long) : typeof(ulong);
				}
				else
				{
					// An integer with "L", such as "%Ld", passes the regex but ends here with
					// FormatException.
					throw new FormatException(String.Format(CultureInfo.CurrentCulture, FormatStringParserErrors.InvalidSizeModifier, token.SizeModifier, token.TypeCode));
				}
			}
			else
			{
				throw new FormatException(String.Format(CultureInfo.CurrentCulture, FormatStringParserErrors.UnrecognizedFormatSpecifierTypeCode, token.TypeCode));
			}

			// The token is added only after its data type is settled, so any throw above leaves
			// the list unchanged.
			tokens.Add(token);
		}

		private static void ParseBinaryBlockToken(Match match, List<ScanfToken> tokens)
		{
			ScanfBinaryBlockToken token = new ScanfBinaryBlockToken(match, match.Groups["typeCode"].Value[0]);

			if (match.Groups["suppress"].Success)
			{
				token.SuppressAssignment = true;
			}

			if (match.Groups["length"].Success)
			{
				if (match.Groups["length"].Value == "#")
				{
					token.Length = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Length = int.Parse(match.Groups["length"].Value, CultureInfo.InvariantCulture);
				}
			}
			
			if (match.Groups["sizeModifier"].Success)
			{
				token.SizeModifier = match.Groups["sizeModifier"].Value;
			}

			// The block element type follows the modifier: none gives byte, "h" ushort, "l" uint,
			// "z" float and "Z" double. "L" passes the regex but throws here, as in "%Lb".
			if (token.SizeModifier.Length == 0)
			{
				token.DataType = typeof(byte);
			}
			else if (token.SizeModifier == "h")
			{
				token.DataType = typeof(ushort);
			}
			else if (token.SizeModifier == "l")
			{
				token.DataType = typeof(uint);
			}
			else if (token.SizeModifier == "z")
			{
				token.DataType = typeof(float);
			}
			else if (token.SizeModifier == "Z")
			{
				token.DataType = typeof(double);
			}
			else
			{
				throw new FormatException(String.Format(CultureInfo.CurrentCulture, FormatStringParserErrors.InvalidSizeModifier, token.SizeModifier, match.Groups["typeCode"].Value));
			}

			tokens.Add(token);
		}

		private static void ParseRawBinaryToken(Match match, List<ScanfToken> tokens)
		{
			ScanfRawBinaryToken token = new ScanfRawBinaryToken(match);

            if (match.Groups["suppress"].Success)
            {
                token.SuppressAssignment = true;
            }

            if (match.Groups["length"].Success)
            {
                if (match.Groups["length"].Value == "#")
                {
                    token.Length = FormatStringToken.VariableFieldValue;
                }
                else
                {
                    token.Length = int.Parse(match.Groups["length"].Value, CultureInfo.InvariantCulture);
                }
            }

			// Only "!ol" and "!ob" can match. With neither, ByteOrder keeps the token's initial
			// value.
			if (match.Groups["byteOrder"].Success)
			{
				if (match.Groups["byteOrder"].Value == "!ol")
				{
					token.ByteOrder = ByteOrder.LittleEndian;
				}
				else if (match.Groups["byteOrder"].Value == "!ob")
				{
					token.ByteOrder = ByteOrder.BigEndian;
				}
			}

            if (match.Groups["sizeModifier"].Success)
            {
                token.SizeModifier = match.Groups["sizeModifier"].Value;
            }

			// Raw elements are always unsigned: none gives byte, "h" ushort, "l" uint and "ll"
			// ulong. For example, "%10!oby" gives Length 10, BigEndian and byte.
			if (token.SizeModifier.Length == 0)
			{
				token.DataType = typeof(byte);
			}
			else if (token.SizeModifier == "h")
			{
				token.DataType = typeof(ushort);
			}
			else if (token.SizeModifier == "l")
			{
				token.DataType = typeof(uint);
			}
			else if (token.SizeModifier == "ll")
			{
				token.DataType = typeof(ulong);
			}
            else
            {
                throw new FormatException(String.Format(CultureInfo.CurrentCulture, FormatStringParserErrors.InvalidSizeModifier, token.SizeModifier, "y"));
            }

			tokens.Add(token);
		}

		private static void ParseCharacterToken(Match match, List<ScanfToken> tokens)
		{
			ScanfCharacterToken token = new ScanfCharacterToken(match);

			if (match.Groups["suppress"].Success)
			{
				token.SuppressAssignment = true;
			}

			// 'c' leaves StopCharacter at the token's initial value, while 't' and 'T' select end
			// of input and linefeed.
			if (match.Groups["typeCode"].Value[0] == 't')
			{
				token.StopCharacter = ScanfStopCharacter.EndOfInput;
			}
			else if (match.Groups["typeCode"].Value[0] == 'T')
			{
				token.StopCharacter = ScanfStopCharacter.Linefeed;
			}

            if (match.Groups["width"].Success)
			{
				if (match.Groups["width"].Value == "#")
				{
                    token.Width = FormatStringToken.VariableFieldValue;
				}
				else
				{
                    token.Width = int.Parse(match.Groups["width"].Value, CultureInfo.InvariantCulture);
				}
			}

			tokens.Add(token);
		}

		private static void ParseStringNoWhitespaceToken(Match match, List<ScanfToken> tokens)
		{
			ScanfStringNoWhiteSpaceToken token = new ScanfStringNoWhiteSpaceToken(match);
			ParseStringNoWhitespaceToken(match, tokens, token);
		}

		private static void ParseStringWithWhitespaceToken(Match match, List<ScanfToken> tokens)
		{
			ScanfStringWithWhiteSpaceToken token = new ScanfStringWithWhiteSpaceToken(match);

			if (match.Groups["suppress"].Success)
			{
				token.SuppressAssignment = true;
			}

			if (match.Groups["width"].Success)
			{
				if (match.Groups["width"].Value == "#")
				{
					token.Width = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Width = int.Parse(match.Groups["width"].Value, CultureInfo.InvariantCulture);
				}
			}
			
			// CharacterSet keeps the brackets and any leading ^, so "%[^,]" stores "[^,]". A set
			// cannot contain ']' because the pattern ends at the first one.
			token.CharacterSet = match.Groups["charSet"].Value;

			tokens.Add(token);
		}
		
		private static void ParseStringListToken(Match match, List<ScanfToken> tokens)
		{
			ScanfStringListToken token = new ScanfStringListToken(match);

			// Only the list form has a count: "%,3s" sets Length 3 and "%,#s" sets the variable
			// marker. Everything else is shared with plain %s through the overload below.
			if (match.Groups["length"].Success)
			{
				if (match.Groups["length"].Value == "#")
				{
					token.Length = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Length = int.Parse(match.Groups["length"].Value, CultureInfo.InvariantCulture);
				}
			}

			ParseStringNoWhitespaceToken(match, tokens, token);
		}

		/// <summary>
		/// Shared by %s and %,s. It sets suppression, width and quote handling, then adds the
		/// token, so a list token gets its Length before it reaches the list.
		/// </summary>
		private static void ParseStringNoWhitespaceToken(Match match, List<ScanfToken> tokens, ScanfStringNoWhiteSpaceToken token)
		{
			if (match.Groups["suppress"].Success)
			{
				token.SuppressAssignment = true;
			}

			if (match.Groups["width"].Success)
			{
				if (match.Groups["width"].Value == "#")
				{
					token.Width = FormatStringToken.VariableFieldValue;
				}
				else
				{
					token.Width = int.Parse(match.Groups["width"].Value, CultureInfo.InvariantCulture);
				}
			}

			// Either q or Q selects Quoted. Without it, the None set by the token's constructor
			// stays.
			if (match.Groups["quotes"].Success)
			{
				if (match.Groups["quotes"].Value == "q" || match.Groups["quotes"].Value == "Q")
				{
					token.QuoteHandling = ScanfQuoteHandling.Quoted;
				}
			}

			tokens.Add(token);
		}

		private static void ParseInvalidToken(Match match, List<ScanfToken> tokens)
		{
			ScanfInvalidToken token = new ScanfInvalidToken(match);

			token.Modifiers = match.Groups["modifiers"].Value;

			// A one-character type code is stored as TypeCode. The only longer form is a bracket
			// set, which is stored as CharSet; for example, "%.[abc]" gives modifiers "." and
			// CharSet "[abc]".
			if (match.Groups["typeCode"].Length == 1)
			{
				token.TypeCode = match.Groups["typeCode"].Value[0];
			}
			else
			{
				token.CharSet = match.Groups["typeCode"].Value;
			}

			tokens.Add(token);
		}

		private static bool IsIntegerTypeCode(char typeCode)
        {
            // The integer and float sets do not overlap.
            return "diouxDIOUX".IndexOf(typeCode) >= 0;
        }

		private static bool IsSignedIntegerTypeCode(char typeCode)
        {
            // Only d and i, in either case, are signed; o, u and x map to the unsigned types.
            return "diDI".IndexOf(typeCode) >= 0;
        }

        private static bool IsFloatTypeCode(char typeCode)
        {
            // Decides whether ParseNumericToken takes the float branch. A code in neither this set
            // nor the integer set is rejected there.
            return "efgEFG".IndexOf(typeCode) >= 0;
        }

		#endregion
	}
}
