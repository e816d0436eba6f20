/*
 * Reads text and bytes from an IBufferedReader and converts them as a scanf-style format string
 * says; the counterpart of FormattedWriter. Each entry point parses the format into tokens once.
 * One loop then walks the tokens in order: literal text is matched, and each conversion reads its
 * field and hands the value to the next output. The output's type decides what a field becomes
 * ("%d" fills a byte, a long or a double alike). Variable widths and lengths ('#') are taken from
 * the inputs array left to right. The reader's SyncRoot is held for the whole loop. A message end
 * stops every field; reading on past it would wait for the instrument's next message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Calvarix.Visa.FormattedIO.Parser;
using Calvarix.Visa.FormattedIO.Parser.Scanf;

namespace Calvarix.Visa.FormattedIO
{
	internal static class FormattedReader
	{
		/// <summary>
		/// Reads one output. The type formatter is taken for symmetry with Printf; it can only turn
		/// objects into text, so scanning never calls it. Returns the number of outputs assigned.
		/// </summary>
		internal static long Scanf<T>(ITypeFormatter typeFormatter, IBufferedReader reader, string format, long[] inputs, out T output)
		{
			object[] outputs = new object[1];
			long count = Scanf(reader, format, inputs, new Type[] { typeof(T) }, outputs);
			output = GetOutput<T>(outputs, 0);
			return count;
		}
		/// <summary>
		/// Reads up to seven outputs; the slots MessageBasedFormattedIO fills with its DummyOutput
		/// type do not count as outputs.
		/// </summary>
		internal static long Scanf<T1, T2, T3, T4, T5, T6, T7>(ITypeFormatter typeFormatter, IBufferedReader reader, string format, long[] inputs, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5, out T6 output6, out T7 output7)
		{
			object[] outputs = new object[7];
			long count = Scanf(reader, format, inputs, new Type[] { typeof(T1), typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7) }, outputs);
			output1 = GetOutput<T1>(outputs, 0);
			output2 = GetOutput<T2>(outputs, 1);
			output3 = GetOutput<T3>(outputs, 2);
			output4 = GetOutput<T4>(outputs, 3);
			output5 = GetOutput<T5>(outputs, 4);
			output6 = GetOutput<T6>(outputs, 5);
			output7 = GetOutput<T7>(outputs, 6);
			return count;
		}
		/// <summary>
		/// Each typed-pointer overload only records its element type, as in FormattedWriter. The
		/// caller keeps the memory pinned; the token's length (or a string's width), fixed or
		/// taken from inputs, is the number of elements the memory can take.
		/// </summary>
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, byte* pArray, params long[] inputs)
		{
			return ScanfArray(reader, format, typeof(byte), new IntPtr(pArray), inputs);
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, sbyte* pArray, params long[] inputs)
		{
			return ScanfArray(reader, format, typeof(sbyte), new IntPtr(pArray), inputs);
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, short* pArray, params long[] inputs)
		{
			return ScanfArray(reader, format, typeof(short), new IntPtr(pArray), inputs);
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, ushort* pArray, params long[] inputs)
		{
			return ScanfArray(reader, format, typeof(ushort), new IntPtr(pArray), inputs);
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, int* pArray, params long[] inputs)
		{
			return ScanfArray(reader, format, typeof(int), new IntPtr(pArray), inputs);
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, uint* pArray, params long[] inputs)
		{
			return ScanfArray(reader, format, typeof(uint), new IntPtr(pArray), inputs);
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, long* pArray, params long[] inputs)
		{
			return ScanfArray(reader, format, typeof(long), new IntPtr(pArray), inputs);
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, ulong* pArray, params long[] inputs)
		{
			return ScanfArray(reader, format, typeof(ulong), new IntPtr(pArray), inputs);
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, float* pArray, params long[] inputs)
		{
			return ScanfArray(reader, format, typeof(float), new IntPtr(pArray), inputs);
		}
		internal unsafe static long ScanfArray(IBufferedReader reader, string format, double* pArray, params long[] inputs)
		{
			return ScanfArray(reader, format, typeof(double), new IntPtr(pArray), inputs);
		}
		/// <summary>
		/// Literal text may surround the one conversion, which must assign; returns the number of
		/// elements (or characters) stored.
		/// </summary>
		private unsafe static long ScanfArray(IBufferedReader reader, string format, Type elementType, IntPtr array, long[] inputs)
		{
			IList<ScanfToken> tokens = ParseFormat(reader, format);

			lock (reader.SyncRoot)
			{
				Input input = new Input(reader, inputs);
				long stored = -1;
				foreach (ScanfToken token in tokens)
				{
					if (token.TokenType == ScanfTokenType.Literal)
					{
						MatchLiteral(input, (ScanfLiteralToken)token);
						continue;
					}
					if (token.SuppressAssignment)
						throw new InvalidOperationException(Resources.CannotSuppressAssignmentToPointerArguments);
					if (stored >= 0)
						throw new ArgumentException(Resources.TooManyInputArguments);

					// A single number fills one element; lists and binary data fill an array, and
					// text is stored as one byte per character.
					Type target = token.TokenType == ScanfTokenType.Numeric ? elementType
						: token is IScanfArrayToken ? elementType.MakeArrayType() : typeof(string);
					bool unbounded = token is IScanfArrayToken arrayToken ? arrayToken.LengthIsUnspecified
						: token is ScanfStringToken stringToken && stringToken.WidthIsUnspecified
							&& !(token is ScanfCharacterToken character && character.StopCharacter == ScanfStopCharacter.None);
					if (unbounded)
						throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.MissingLengthSpecifierForPointerArgument, token.Position));

					object value = ReadField(input, token, target);
					Array? data = value as Array;
					if (value is string text)
					{
						if (ByteUtility.SizeOfNumeric(elementType) != 1)
							throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.UnexpectedOutputArgumentType, typeof(string).Name));
						data = Encoding.ASCII.GetBytes(text);
					}
					else if (data == null)
					{
						data = Array.CreateInstance(elementType, 1);
						data.SetValue(value, 0);
					}

					GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
					try
					{
						BufferUtility.BlockCopy((byte*)handle.AddrOfPinnedObject(), 0, (byte*)array, 0, data.Length * (long)ByteUtility.SizeOfNumeric(data.GetType().GetElementType()!));
					}
					finally
					{
						handle.Free();
					}
					stored = data.Length;
				}

				if (stored < 0)
					throw new ArgumentException(Resources.NotEnoughOutputArguments);
				return stored;
			}
		}
		/// <summary>
		/// An empty format is rejected with ArgumentNullException, exactly like a null one.
		/// </summary>
		private static IList<ScanfToken> ParseFormat(IBufferedReader reader, string format)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (string.IsNullOrEmpty(format))
				throw new ArgumentNullException("format");

			return ScanfParser.Parse(format);
		}
		private static long Scanf(IBufferedReader reader, string format, long[] inputs, Type[] types, object[] outputs)
		{
			IList<ScanfToken> tokens = ParseFormat(reader, format);

			// DummyOutput is private to MessageBasedFormattedIO; the first such slot ends the real
			// outputs. Fewer conversions than outputs is allowed, and the rest keep their default.
			int outputCount = Array.FindIndex(types, t => t.DeclaringType == typeof(MessageBasedFormattedIO));
			if (outputCount < 0)
				outputCount = types.Length;

			lock (reader.SyncRoot)
			{
				Input input = new Input(reader, inputs);
				int outIndex = 0;
				foreach (ScanfToken token in tokens)
				{
					if (token.TokenType == ScanfTokenType.Literal)
					{
						MatchLiteral(input, (ScanfLiteralToken)token);
					}
					else if (token.SuppressAssignment)
					{
						// The field is read and converted to its own type, then dropped.
						ReadField(input, token, typeof(object));
					}
					else
					{
						if (outIndex == outputCount)
							throw new ArgumentException(Resources.TooManyInputArguments);
						outputs[outIndex] = ReadField(input, token, types[outIndex]);
						++outIndex;
					}
				}
				return outIndex;
			}
		}
		private static T GetOutput<T>(object[] outputs, int index)
		{
			return outputs[index] is T value ? value : default(T)!;
		}

		/// <summary>
		/// Reads one field and returns it converted to target (typeof(object) keeps the token's own
		/// type). Invalid tokens stop the call, and what earlier tokens read stays consumed.
		/// </summary>
		private static object ReadField(Input input, ScanfToken token, Type target)
		{
			switch (token.TokenType)
			{
				case ScanfTokenType.Numeric:
					{
						ScanfNumericToken numeric = (ScanfNumericToken)token;
						long width = input.Resolve(numeric.Width);
						Type type = target == typeof(object) ? numeric.DataType : target;
						return ConvertTo(ReadNumber(input, numeric, width, type), type);
					}

				case ScanfTokenType.NumericList:
					{
						ScanfNumericListToken list = (ScanfNumericListToken)token;
						long width = input.Resolve(list.Width);
						long length = input.Resolve(list.Length);
						Type type = target.IsArray ? target.GetElementType()! : list.DataType;

						// Elements are separated by commas; the list ends at the first other
						// character, which is left for the next token, or after length elements
						// (a length of 0 reads nothing).
						List<object> values = new List<object>();
						if (length != 0)
						{
							do
							{
								values.Add(ConvertTo(ReadNumber(input, list, width, type), type));
							}
							while (values.Count != length && NextIsComma(input));
						}

						Array array = Array.CreateInstance(type, values.Count);
						for (int i = 0; i < values.Count; ++i)
							array.SetValue(values[i], i);
						return ConvertTo(array, target);
					}

				case ScanfTokenType.BinaryBlock:
				case ScanfTokenType.RawBinary:
					return ConvertTo(ReadBinary(input, (ScanfBinaryToken)token, target), target);

				case ScanfTokenType.Char:
					{
						ScanfCharacterToken character = (ScanfCharacterToken)token;
						long width = input.Resolve(character.Width);
						string text = ReadCharacters(input, character.StopCharacter, width == FormatStringToken.UnspecifiedFieldValue && character.StopCharacter == ScanfStopCharacter.None ? 1 : width);
						if (target == typeof(char) && text.Length != 1)
							throw new FormatException(Resources.CannotScanStringToCharacter);
						return ConvertTo(text, target);
					}

				case ScanfTokenType.StringNoWhiteSpace:
					{
						ScanfStringNoWhiteSpaceToken str = (ScanfStringNoWhiteSpaceToken)token;
						long width = input.Resolve(str.Width);
						return ConvertTo(ReadString(input, width, str.QuoteHandling, true), target);
					}

				case ScanfTokenType.StringWithWhiteSpace:
					{
						ScanfStringWithWhiteSpaceToken set = (ScanfStringWithWhiteSpaceToken)token;
						long width = input.Resolve(set.Width);
						return ConvertTo(ReadCharacterSet(input, set.CharacterSet, width), target);
					}

				case ScanfTokenType.StringList:
					{
						ScanfStringListToken list = (ScanfStringListToken)token;
						long width = input.Resolve(list.Width);
						long length = input.Resolve(list.Length);

						// Only the first element skips leading commas, so an empty element between
						// two commas is kept as an empty string.
						List<string> values = new List<string>();
						if (length != 0)
						{
							do
							{
								values.Add(ReadString(input, width, list.QuoteHandling, values.Count == 0));
							}
							while (values.Count != length && NextIsComma(input));
						}
						return ConvertTo(values.ToArray(), target);
					}

				default:
					throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.UnexpectedFormatSpecifier, token.Text));
			}
		}
		/// <summary>
		/// Matches literal text: white space in the format takes any amount of input white space,
		/// "%%" is a single '%', and other characters must match, ignoring case.
		/// </summary>
		private static void MatchLiteral(Input input, ScanfLiteralToken token)
		{
			string text = token.Text == "%%" ? "%" : token.Text;
			foreach (char expected in text)
			{
				if (char.IsWhiteSpace(expected))
				{
					SkipWhiteSpace(input, false);
					continue;
				}

				char ch;
				if (!input.TryRead(out ch))
					throw new FormatException(Resources.LiteralCharactersNotReceived);
				if (char.ToUpperInvariant(ch) != char.ToUpperInvariant(expected))
				{
					// The character that did not match is left for the next read.
					input.Unread();
					throw new FormatException(Resources.LiteralCharactersNotReceived);
				}
			}
		}
		/// <summary>
		/// Skips white space; the first other character is put back. Before a field, commas are
		/// skipped too, and white space left from an earlier message (its final linefeed) does not
		/// end the field: until this call has read data, the skip carries on into the next message.
		/// </summary>
		private static void SkipWhiteSpace(Input input, bool beforeField)
		{
			char ch;
			while (input.TryRead(out ch))
			{
				if (!char.IsWhiteSpace(ch) && !(beforeField && ch == ','))
				{
					input.Unread();
					return;
				}
				if (beforeField && !input.DataSeen)
					input.End = false;
			}
		}
		/// <summary>
		/// Puts back the character that ended a field, except white space that ends the message:
		/// that is consumed, so the next read starts on the next message.
		/// </summary>
		private static void PutBack(Input input, char ch)
		{
			if (!(input.End && char.IsWhiteSpace(ch)))
				input.Unread();
		}
		private static bool NextIsComma(Input input)
		{
			char ch;
			if (!input.TryRead(out ch))
				return false;
			if (ch == ',')
				return true;
			PutBack(input, ch);
			return false;
		}

		/// <summary>
		/// Reads one number after white space and commas. Integer codes read decimal (d, i, u),
		/// octal (o) or hex (x, with an optional 0x) digits; float codes and the NR2/NR3 forms read
		/// fixed or exponent form. A 488.2 "#H", "#Q" or "#B" prefix selects hex, octal or binary
		/// digits, and the @H, @Q and @B forms require it. Width limits the characters read after
		/// the prefix.
		/// </summary>
		private static object ReadNumber(Input input, ScanfNumericToken token, long width, Type target)
		{
			SkipWhiteSpace(input, true);

			bool isFloat = token.Ieee488Format == FormatString488NumericFormat.NR2 || token.Ieee488Format == FormatString488NumericFormat.NR3
				|| (token.Ieee488Format == FormatString488NumericFormat.None && token.IsFloatDataType);
			int radix = "oO".IndexOf(token.TypeCode) >= 0 ? 8 : "xX".IndexOf(token.TypeCode) >= 0 ? 16 : 10;

			char ch;
			if (!input.TryRead(out ch))
				throw new FormatException(Resources.NoDataForFormatSpecifier);
			if (ch == '#')
			{
				if (!input.TryRead(out ch))
					throw new FormatException(Resources.NoDataForFormatSpecifier);
				switch (char.ToUpperInvariant(ch))
				{
					case 'H': radix = 16; break;
					case 'Q': radix = 8; break;
					case 'B': radix = 2; break;
					default:
						throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.UnexpectedNumericTypeCode, ch));
				}
				isFloat = false;
			}
			else
			{
				input.Unread();
				if (token.Ieee488Format == FormatString488NumericFormat.Hex || token.Ieee488Format == FormatString488NumericFormat.Octal || token.Ieee488Format == FormatString488NumericFormat.Binary)
					throw new FormatException(Resources.Ieee488NumericPrefixNotReceived);
			}

			StringBuilder text = new StringBuilder();
			bool digits = false;
			while (text.Length != width && input.TryRead(out ch))
			{
				bool digit = radix == 16 ? Uri.IsHexDigit(ch) : (ch >= '0' && ch < '0' + radix);
				string before = text.ToString();
				bool accept = digit
					|| ((ch == '+' || ch == '-') && (before.Length == 0 || (isFloat && "eE".IndexOf(before[before.Length - 1]) >= 0)))
					|| (isFloat && ch == '.' && before.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
					|| (isFloat && (ch == 'e' || ch == 'E') && digits && before.IndexOfAny(new[] { 'e', 'E' }) < 0)
					|| (radix == 16 && (ch == 'x' || ch == 'X') && before.TrimStart('+', '-') == "0");
				if (!accept)
				{
					PutBack(input, ch);
					break;
				}
				digits |= digit;
				text.Append(ch);
			}
			if (!digits)
				throw new FormatException(Resources.NoDataForFormatSpecifier);

			string number = text.ToString();
			if (isFloat)
				return double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);

			bool negative = number[0] == '-';
			number = number.TrimStart('+', '-');
			if (radix == 16 && number.Length > 1 && (number[1] == 'x' || number[1] == 'X'))
				number = number.Substring(2);
			ulong magnitude = Convert.ToUInt64(number, radix);
			if (negative)
				return -(decimal)magnitude;

			// Octal, hex and binary text of a negative value is its 64-bit two's complement, as
			// FormattedWriter prints it, so a signed target takes those bits back.
			if (radix != 10 && (target == typeof(sbyte) || target == typeof(short) || target == typeof(int) || target == typeof(long)))
				return unchecked((long)magnitude);
			return magnitude;
		}

		/// <summary>
		/// Reads a binary block or raw binary into an array of the target's element type (the
		/// token's type for a non-array target), whose size must match the token's. A block starts
		/// with "#" and a digit: 1 to 9 gives the number of length digits that follow, and 0 an
		/// indefinite block that runs to the message end, closed by a linefeed. Block data is
		/// always big-endian, as FormattedWriter sends it; raw data is swapped unless its byte
		/// order is little-endian. A length limits the elements kept; the rest of a block is read
		/// and dropped. Raw binary with no length reads to the message end.
		/// </summary>
		private static Array ReadBinary(Input input, ScanfBinaryToken token, Type target)
		{
			long length = input.Resolve(token.Length);
			Type elementType = target.IsArray ? target.GetElementType()! : token.DataType;
			int size = ByteUtility.SizeOfNumeric(token.DataType);
			if (!elementType.IsPrimitive || ByteUtility.SizeOfNumeric(elementType) != size)
				throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.BinaryTypeMismatch, token.DataType.Name, elementType.Name));

			byte[] data;
			bool swap = true;
			if (token.TokenType == ScanfTokenType.BinaryBlock)
			{
				// The header is read as binary too, so the reader never stops at a termination
				// character while it fills its buffer with the data behind the header.
				if (input.ReadHeaderCharacter() != '#')
					throw new FormatException(Resources.Ieee488NumericPrefixNotReceived);
				char ch = input.ReadHeaderCharacter();
				if (!char.IsDigit(ch))
					throw new FormatException(Resources.NumericDataNotReceived);
				if (ch == '0')
				{
					data = input.ReadBytes(-1);
					if (data.Length == 0 || data[data.Length - 1] != FormatStringToken.IndefiniteLengthBinaryBlockTerminationCharacter)
						throw new FormatException(Resources.IndefiniteBlockTerminationCharacterNotReceived);
					Array.Resize(ref data, data.Length - 1);
				}
				else
				{
					StringBuilder header = new StringBuilder();
					for (int i = ch - '0'; i > 0; --i)
					{
						ch = input.ReadHeaderCharacter();
						if (!char.IsDigit(ch))
							throw new FormatException(Resources.NumericDataNotReceived);
						header.Append(ch);
					}
					long byteCount = long.Parse(header.ToString(), CultureInfo.InvariantCulture);
					data = input.ReadBytes(byteCount);
					if (data.Length != byteCount)
						throw new FormatException(Resources.NoDataForFormatSpecifier);
				}
			}
			else
			{
				swap = token.ByteOrder != ByteOrder.LittleEndian;
				data = input.ReadBytes(token.LengthIsUnspecified ? -1 : length * size);
			}

			if (data.Length % size != 0)
				throw new FormatException(Resources.UnexpectedDataArrayElementSize);
			if (swap)
			{
				if (size == 2)
					ByteUtility.SwapBytesInt16Array(data);
				else if (size == 4)
					ByteUtility.SwapBytesInt32Array(data);
				else if (size == 8)
					ByteUtility.SwapBytesInt64Array(data);
			}

			long count = data.Length / size;
			if (!token.LengthIsUnspecified && count > length)
				count = length;
			Array result = Array.CreateInstance(elementType, count);
			Buffer.BlockCopy(data, 0, result, 0, checked((int)(count * size)));
			return result;
		}

		/// <summary>
		/// %c reads exactly width characters (one by default), without skipping white space; %T
		/// reads up to a linefeed, which is consumed but not kept; %t reads to the message end,
		/// keeping everything. A width limits %T and %t too.
		/// </summary>
		private static string ReadCharacters(Input input, ScanfStopCharacter stop, long width)
		{
			StringBuilder text = new StringBuilder();
			char ch;
			while (text.Length != width && input.TryRead(out ch))
			{
				if (stop == ScanfStopCharacter.Linefeed && ch == '\n')
					return text.ToString();
				text.Append(ch);
			}
			if (text.Length == 0 && stop == ScanfStopCharacter.None && width != 0)
				throw new FormatException(Resources.NoDataForFormatSpecifier);
			return text.ToString();
		}
		/// <summary>
		/// %s skips white space (and commas when asked) and reads up to the next white space or
		/// comma. With quote handling, a field that starts with a double or single quote runs to
		/// the matching quote, commas and white space included; the quotes are dropped and a
		/// doubled quote inside stands for one.
		/// </summary>
		private static string ReadString(Input input, long width, ScanfQuoteHandling quoteHandling, bool skipCommas)
		{
			SkipWhiteSpace(input, skipCommas);

			StringBuilder text = new StringBuilder();
			char ch;
			if (width == 0)
				return string.Empty;
			if (!input.TryRead(out ch))
				throw new FormatException(Resources.NoDataForFormatSpecifier);

			if (quoteHandling == ScanfQuoteHandling.Quoted && (ch == '"' || ch == '\''))
			{
				char quote = ch;
				while (text.Length != width && input.TryRead(out ch))
				{
					if (ch == quote)
					{
						if (!input.TryRead(out ch))
							break;
						if (ch != quote)
						{
							PutBack(input, ch);
							break;
						}
					}
					text.Append(ch);
				}
				return text.ToString();
			}

			input.Unread();
			while (text.Length != width && input.TryRead(out ch))
			{
				if (char.IsWhiteSpace(ch) || ch == ',')
				{
					PutBack(input, ch);
					break;
				}
				text.Append(ch);
			}
			return text.ToString();
		}
		/// <summary>
		/// %[...] reads, without skipping white space, while characters are in the set ("a-z" is a
		/// range; a leading '^' takes every character not in the set). It may read nothing.
		/// </summary>
		private static string ReadCharacterSet(Input input, string characterSet, long width)
		{
			string set = characterSet.Substring(1, characterSet.Length - 2);
			bool negate = set.StartsWith("^", StringComparison.Ordinal);
			if (negate)
				set = set.Substring(1);

			StringBuilder text = new StringBuilder();
			char ch;
			while (text.Length != width && input.TryRead(out ch))
			{
				bool inSet = false;
				for (int i = 0; i < set.Length && !inSet; ++i)
				{
					if (i + 2 < set.Length && set[i + 1] == '-')
					{
						inSet = ch >= set[i] && ch <= set[i + 2];
						i += 2;
					}
					else
						inSet = ch == set[i];
				}
				if (inSet == negate)
				{
					PutBack(input, ch);
					break;
				}
				text.Append(ch);
			}
			return text.ToString();
		}

		/// <summary>
		/// Converts a field to the output's type with the invariant culture. A type the value
		/// cannot become throws FormatException naming the value's type; text the type cannot
		/// parse throws TypeFormatterException with that text. Overflow passes through.
		/// </summary>
		private static object ConvertTo(object value, Type target)
		{
			if (target.IsInstanceOfType(value))
				return value;
			try
			{
				return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
			}
			catch (InvalidCastException)
			{
				throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.UnexpectedOutputArgumentType, value.GetType().Name));
			}
			catch (FormatException e) when (value is string)
			{
				throw new TypeFormatterException(target, (string)value, e);
			}
		}

		/// <summary>
		/// The read position of one call: End is set once the character or byte that ends the
		/// message has been read, and no field reads past it. Inputs are handed out left to right.
		/// </summary>
		private sealed class Input
		{
			private readonly IBufferedReader _reader;
			private readonly long[] _inputs;
			private int _inputIndex;

			internal Input(IBufferedReader reader, long[] inputs)
			{
				_reader = reader;
				_inputs = inputs;
			}

			internal bool End { get; set; }
			internal bool DataSeen { get; private set; }

			internal bool TryRead(out char ch)
			{
				ch = '\0';
				if (End)
					return false;
				bool end;
				ch = _reader.Read(out end);
				End = end;
				DataSeen |= !char.IsWhiteSpace(ch);
				return true;
			}
			internal void Unread()
			{
				_reader.UnreadByte();
				End = false;
			}
			/// <summary>
			/// Reads count bytes, or to the message end when count is -1; fewer come back when the
			/// message ends first.
			/// </summary>
			internal byte[] ReadBytes(long count)
			{
				MemoryStream data = new MemoryStream();
				byte[] chunk = new byte[4096];
				while (!End && data.Length != count)
				{
					long wanted = count < 0 ? chunk.Length : Math.Min(chunk.Length, count - data.Length);
					bool end;
					long read = _reader.Read(chunk, 0, wanted, false, true, out end);
					data.Write(chunk, 0, (int)read);
					End = end;
					DataSeen = true;
					if (read == 0)
						break;
				}
				return data.ToArray();
			}
			/// <summary>
			/// One byte of a block header, or '\0' at the message end.
			/// </summary>
			internal char ReadHeaderCharacter()
			{
				byte[] data = ReadBytes(1);
				return data.Length == 0 ? '\0' : (char)data[0];
			}
			/// <summary>
			/// A '#' width or length takes the next input; other values pass through, so an
			/// unspecified one stays -2.
			/// </summary>
			internal long Resolve(long value)
			{
				if (value != FormatStringToken.VariableFieldValue)
					return value;
				if (_inputs == null || _inputIndex == _inputs.Length)
					throw new ArgumentException(Resources.NotEnoughInputArguments);
				return _inputs[_inputIndex++];
			}
		}
	}
}
