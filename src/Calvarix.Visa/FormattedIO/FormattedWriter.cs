/*
 * Turns a printf-style format string and its arguments into text or bytes on an IBufferedWriter.
 * Each entry point parses the format into tokens once. A single dispatch loop then walks the
 * tokens in order and hands each one to a printer for literals, numbers, characters, strings,
 * string lists or binary data. All printers share one argument cursor passed by reference, so
 * every token consumes its variable width, variable precision, variable length and value arguments
 * strictly left to right. The writer's SyncRoot is held for the whole loop. Array and pointer
 * arguments are wrapped in a disposable ArrayArg, which pins managed primitive arrays while their
 * bytes are copied out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using Calvarix.Visa.FormattedIO.Parser;
using Calvarix.Visa.FormattedIO.Parser.Printf;

namespace Calvarix.Visa.FormattedIO
{
	internal static partial class FormattedWriter
	{
		/// <summary>
		/// Formats with a null type formatter, so a %s or string-list argument that is not a string
		/// always ends in ArgumentException from CustomObjectToString.
		/// </summary>
		public static string SPrintf(string format, params object[] args)
		{
			return Printf(null, format, args);
		}
		/// <summary>
		/// Sends the output into the caller's StringBuilder through a StringBuilderWriter instead
		/// of returning a new string; like the other overload, it has no type formatter.
		/// </summary>
		public static void SPrintf(StringBuilder buffer, string format, params object[] args)
		{
			StringBuilderWriter dst = new StringBuilderWriter(buffer);
			Printf(null, dst, format, args);
		}
		/// <summary>
		/// The typeFormatter lets string and string-list tokens format non-string objects it
		/// reports as supported; passing null disables that path.
		/// </summary>
		internal static string Printf(ITypeFormatter typeFormatter, string format, params object[] args)
		{
			MemoryWriter dst = new MemoryWriter();
			Printf(typeFormatter, dst, format, args);
			return dst.ToString();
		}
		/// <summary>
		/// Runs the same formatting as the string overload but returns the writer's buffered bytes,
		/// which suits output that contains raw binary or block tokens.
		/// </summary>
		internal static byte[] PrintfToByteArray(ITypeFormatter typeFormatter, string format, params object[] args)
		{
			MemoryWriter dst = new MemoryWriter();
			Printf(typeFormatter, dst, format, args);
			return dst.ToByteArray();
		}
		/// <summary>
		/// Each typed-pointer overload only records its element type and wraps the pointer in an
		/// IntPtr. The caller must keep the memory valid for the call and supply a length, either
		/// fixed in the format or in inputs, because GetArrayArg rejects a pointer argument with no
		/// length.
		/// </summary>
		internal unsafe static void PrintfArray(IBufferedWriter writer, string format, byte* pArray, params long[] inputs)
		{
			PrintfArray(writer, format, typeof(byte), new IntPtr(pArray), inputs);
		}
		internal unsafe static void PrintfArray(IBufferedWriter writer, string format, sbyte* pArray, params long[] inputs)
		{
			PrintfArray(writer, format, typeof(sbyte), new IntPtr(pArray), inputs);
		}
		internal unsafe static void PrintfArray(IBufferedWriter writer, string format, short* pArray, params long[] inputs)
		{
			PrintfArray(writer, format, typeof(short), new IntPtr(pArray), inputs);
		}
		internal unsafe static void PrintfArray(IBufferedWriter writer, string format, ushort* pArray, params long[] inputs)
		{
			PrintfArray(writer, format, typeof(ushort), new IntPtr(pArray), inputs);
		}
		internal unsafe static void PrintfArray(IBufferedWriter writer, string format, int* pArray, params long[] inputs)
		{
			PrintfArray(writer, format, typeof(int), new IntPtr(pArray), inputs);
		}
		internal unsafe static void PrintfArray(IBufferedWriter writer, string format, uint* pArray, params long[] inputs)
		{
			PrintfArray(writer, format, typeof(uint), new IntPtr(pArray), inputs);
		}
		internal unsafe static void PrintfArray(IBufferedWriter writer, string format, long* pArray, params long[] inputs)
		{
			PrintfArray(writer, format, typeof(long), new IntPtr(pArray), inputs);
		}
		internal unsafe static void PrintfArray(IBufferedWriter writer, string format, ulong* pArray, params long[] inputs)
		{
			PrintfArray(writer, format, typeof(ulong), new IntPtr(pArray), inputs);
		}
		internal unsafe static void PrintfArray(IBufferedWriter writer, string format, float* pArray, params long[] inputs)
		{
			PrintfArray(writer, format, typeof(float), new IntPtr(pArray), inputs);
		}
		internal unsafe static void PrintfArray(IBufferedWriter writer, string format, double* pArray, params long[] inputs)
		{
			PrintfArray(writer, format, typeof(double), new IntPtr(pArray), inputs);
		}
		/// <summary>
		/// The format must parse to exactly one token, so literal text around the specifier also
		/// counts and makes the call fail with TooManyInputArguments.
		/// </summary>
		private static void PrintfArray(IBufferedWriter writer, string format, Type elementType, IntPtr array, params long[] inputs)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");
			if (string.IsNullOrEmpty(format))
				throw new ArgumentNullException("format");

			IList<PrintfToken> tokens = PrintfParser.Parse(format);
			if (tokens.Count == 0)
				throw new ArgumentException(Resources.NotEnoughInputArguments);
			if (tokens.Count != 1)
				throw new ArgumentException(Resources.TooManyInputArguments);

			// Overwrites the token's DataType with the pointer's element type, so GetArrayArg and
			// the binary printers read elements of the right size whatever the specifier named.
			tokens[0].DataType = elementType;

			// The inputs (variable width, precision or length values) go first and the pointer
			// goes last, because the printers consume arguments left to right; one input of 10
			// gives args {10L, pointer}.
			if (inputs.Length > 0)
			{
				object[] args = new object[inputs.Length + 1];
				Array.Copy(inputs, args, inputs.Length);
				args[inputs.Length] = array;

				Printf(null, writer, tokens, args);
			}
			else
				Printf(null, writer, tokens, array);
		}
		/// <summary>
		/// An empty format is rejected with ArgumentNullException, exactly like a null one.
		/// </summary>
		internal static void Printf(ITypeFormatter typeFormatter, IBufferedWriter writer, string format, params object[] args)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");
			if (string.IsNullOrEmpty(format))
				throw new ArgumentNullException("format");

			IList<PrintfToken> tokens = PrintfParser.Parse(format);
			Printf(typeFormatter, writer, tokens, args);
		}
		private static void Printf(ITypeFormatter typeFormatter, IBufferedWriter writer, IList<PrintfToken> tokens, params object[] args)
		{
			// The printers lock the same SyncRoot again, which Monitor allows on the same thread.
			// Holding it here keeps all output of one call contiguous between other callers'
			// writes.
			lock (writer.SyncRoot)
			{
				// The cursor is shared by every token through ref. Arguments left over after the
				// last token are never checked and are silently ignored.
				int argIndex = 0;
				for (int i = 0; i < tokens.Count; ++i)
				{
					PrintfToken token = tokens[i];
					switch (token.TokenType)
					{
						case PrintfTokenType.Literal:
							PrintLiteralCharacters(writer, (PrintfLiteralToken)token);
							break;

						case PrintfTokenType.Numeric:
							PrintNumeric(writer, (PrintfNumericToken)token, args, ref argIndex);
							break;

						case PrintfTokenType.NumericList:
							PrintNumericList(writer, (PrintfNumericListToken)token, args, ref argIndex);
							break;

						case PrintfTokenType.BinaryBlock:
							PrintBinaryBlock(writer, (PrintfBinaryBlockToken)token, args, ref argIndex);
							break;

						case PrintfTokenType.RawBinary:
							PrintRawBinary(writer, (PrintfRawBinaryToken)token, args, ref argIndex);
							break;

						case PrintfTokenType.Char:
							PrintCharacter(writer, (PrintfCharacterToken)token, args, ref argIndex);
							break;

						case PrintfTokenType.String:
							PrintString(writer, typeFormatter, (PrintfStringToken)token, args, ref argIndex);
							break;

						case PrintfTokenType.StringList:
							PrintStringList(writer, typeFormatter, (PrintfStringListToken)token, args, ref argIndex);
							break;

						// Any token type without a printer stops the whole call, and output
						// already written for earlier tokens stays in the writer.
						default:
							throw new FormatException(string.Format(CultureInfo.CurrentCulture,
								Resources.UnexpectedFormatSpecifier, token.Text));
					}
				}
			}
		}
		private static void PrintLiteralCharacters(IBufferedWriter writer, PrintfLiteralToken token)
		{
			// This method receives the text parsed by the format string parser and splits it into individual
			// characters. This is necessary so that repeated characters are properly removed as part of the
			// format string parsing. The documentation states that a repeated '%' character is replaced by
			// just the single '%' character.

			lock (writer.SyncRoot)
			{
				for (int pos = 0; pos < token.Text.Length; ++pos)
				{
					char ch = token.Text[pos];

					// The second '%' of each pair is dropped, so the literal "a%%b" prints "a%b" and
					// "%%%%" prints "%%". The second argument to Write is true only for a newline
					// character.
					writer.Write(ch, (ch == '\n'));
					if (ch == '%' && pos + 1 < token.Text.Length && token.Text[pos + 1] == '%')
						++pos;
				}
			}
		}
		private static void PrintNumeric(IBufferedWriter writer, PrintfNumericToken token, IList args, ref int argIndex)
		{
			StringBuilder data = new StringBuilder();

			// A value of -2 means no width or precision was given. Variable values are read as int
			// in the order width, then precision, then the value itself.
			long width = token.Width;
			if (token.WidthIsVariable)
				width = GetArg<int>(args, ref argIndex);

			long precision = token.Precision;
			if (token.PrecisionIsVariable)
				precision = GetArg<int>(args, ref argIndex);

			// The argIndex must be valid so we can generate a meaningful error message in case
			// GetArg returns null.
			object value = GetArg<object>(args, ref argIndex);
			// GetArg has already advanced the cursor, so argIndex - 1 is the zero-based position
			// of the null argument.
			if (value == null)
				throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resources.NullInputArgumentName, argIndex - 1));

			Type valueType = value.GetType();

			// Each case builds a formatter from two converters, one to long for integer specifiers
			// and one to double for float specifiers; only the one the specifier needs is ever
			// called. Decimal, Boolean, Char, String and other type codes without a case end in
			// FormatException.
			switch (Type.GetTypeCode(valueType))
			{
				case TypeCode.Byte:
					GetNumericFormatter<byte>(token, width, precision,
						v => v,
						v => v).Invoke(data, (byte)value);
					break;

				case TypeCode.SByte:
					GetNumericFormatter<sbyte>(token, width, precision,
						v => v,
						v => v).Invoke(data, (sbyte)value);
					break;

				case TypeCode.Int16:
					GetNumericFormatter<short>(token, width, precision,
						v => v,
						v => v).Invoke(data, (short)value);
					break;

				case TypeCode.UInt16:
					GetNumericFormatter<ushort>(token, width, precision,
						v => v,
						v => v).Invoke(data, (ushort)value);
					break;

				case TypeCode.Int32:
					GetNumericFormatter<int>(token, width, precision,
						v => v,
						v => v).Invoke(data, (int)value);
					break;

				case TypeCode.UInt32:
					GetNumericFormatter<uint>(token, width, precision,
						v => v,
						v => v).Invoke(data, (uint)value);
					break;

				case TypeCode.Int64:
					GetNumericFormatter<long>(token, width, precision,
						v => v,
						v => v).Invoke(data, (long)value);
					break;

				case TypeCode.UInt64:
					GetNumericFormatter<ulong>(token, width, precision,
						v => (long)v,
						v => v).Invoke(data, (ulong)value);
					break;

				// With an integer specifier, float and double go through a (long) cast, which
				// truncates toward zero: 3.7 with %d prints "3" and -3.7 prints "-3".
				case TypeCode.Single:
					GetNumericFormatter<float>(token, width, precision,
						v => (long)v,
						v => v).Invoke(data, (float)value);
					break;

				case TypeCode.Double:
					GetNumericFormatter<double>(token, width, precision,
						v => (long)v,
						v => v).Invoke(data, (double)value);
					break;

				case TypeCode.Object:
					GetNumericFormatter<object>(token, width, precision,
						v => System.Convert.ToInt64(v, CultureInfo.InvariantCulture),
						v => System.Convert.ToDouble(v, CultureInfo.InvariantCulture)).Invoke(data, value);
					break;

				default:
					throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.FormatStringTypeMismatch, argIndex, valueType.Name));
			}

			writer.Write(data.ToString(), false);
		}
		/// <summary>
		/// Prints every list element through PrintNumeric with the same width and precision, and
		/// joins the results with commas. Elements of a pointer or pinned array are read through
		/// ArrayPointer, those of an object array through GetElement.
		/// </summary>
		private static void PrintNumericList(IBufferedWriter writer, PrintfNumericListToken token, IList args, ref int argIndex)
		{
			long width = token.Width;
			if (token.WidthIsVariable)
				width = GetArg<int>(args, ref argIndex);

			long precision = token.Precision;
			if (token.PrecisionIsVariable)
				precision = GetArg<int>(args, ref argIndex);

			using ArrayArg input = GetArrayArg(args, ref argIndex, token);

			lock (writer.SyncRoot)
			{
				int elementSize = input.ArrayPointer == IntPtr.Zero ? 0 : ByteUtility.SizeOfNumeric(input.ElementType);
				for (int i = 0; i < input.Length; ++i)
				{
					object? element = input.ArrayPointer == IntPtr.Zero ? input.GetElement<object>(i) :
						Marshal.PtrToStructure(input.ArrayPointer + i * elementSize, input.ElementType);

					// Each element gets its own argument list, so variable width and precision
					// come from the values already taken above.
					List<object?> elementArgs = new List<object?>();
					if (token.WidthIsVariable)
						elementArgs.Add(width);
					if (token.PrecisionIsVariable)
						elementArgs.Add(precision);
					elementArgs.Add(element);

					if (i > 0)
						writer.Write(',', false);
					int elementIndex = 0;
					PrintNumeric(writer, token, elementArgs, ref elementIndex);
				}
			}
		}
		/// <summary>
		/// Resolves the specifier once into a delegate that captures alignment, padding, width and
		/// precision. An IEEE 488.2 numeric form takes priority over the token's TypeCode.
		/// </summary>
		private static NumericFormatter<T> GetNumericFormatter<T>(PrintfNumericToken token, long width, long precision, NumberToLongConverter<T> numberToLongConverter, NumberToDoubleConverter<T> numberToDoubleConverter)
		{
			// 488.2 Support
			if (token.Ieee488Format != FormatString488NumericFormat.None)
				return (data, value) =>
					Print488Numeric<T>(data, token, value, width, precision, numberToLongConverter, numberToDoubleConverter);

			switch (token.TypeCode)
			{
				// Integer types
				case 'D':
				// d, i and u all print signed decimal; %u does not reinterpret a negative value,
				// so -5 prints "-5".
				case 'I':
				case 'U':
				case 'd':
				case 'i':
				case 'u':
					return (data, value) =>
						PrintInteger<T>(data, token.Alignment, token.Padding, token.ForceLeadingSign, 10, false, string.Empty, width, precision, value, numberToLongConverter);

				// Octal and hex never get a forced sign. Convert.ToString with radix 8 or 16
				// prints a negative long as its 64-bit two's complement, so -1 with %x becomes
				// "ffffffffffffffff".
				case 'O':
				case 'o':
					return (data, value) =>
						PrintInteger<T>(data, token.Alignment, token.Padding, false, 8, false, string.Empty, width, precision, value, numberToLongConverter);

				case 'x':
					return (data, value) =>
						PrintInteger<T>(data, token.Alignment, token.Padding, false, 16, false, string.Empty, width, precision, value, numberToLongConverter);

				// Uppercase X differs from x only in upper-casing the digits after conversion.
				case 'X':
					return (data, value) =>
						PrintInteger<T>(data, token.Alignment, token.Padding, false, 16, true, string.Empty, width, precision, value, numberToLongConverter);

				// Floating point types
				case 'E':
				case 'F':
				case 'G':
				case 'e':
				case 'f':
				case 'g':
					{
						// Precision of -2 indicates that no precision was specified
						string format = GetFloatFormat(token.TypeCode, precision);

						return (data, value) =>
							PrintFloat<T>(data, token.Alignment, token.Padding, token.ForceLeadingSign, format, width, value, numberToDoubleConverter);
					}
				default:
					throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.UnexpectedNumericTypeCode, token.TypeCode));
			}
		}

		/// <summary>
		/// A delegate that appends one formatted value to the builder.
		/// </summary>
		private delegate void NumericFormatter<T>(StringBuilder data, T value);

		/// <summary>
		/// Maps the IEEE 488.2 numeric forms onto the ordinary printers. NR1 is signed decimal, NR2
		/// is fixed point, NR3 is exponent form, and Hex, Octal and Binary add a two-character
		/// prefix to unsigned-looking digits.
		/// </summary>
		private static void Print488Numeric<T>(StringBuilder data, PrintfNumericToken token, T value, long width, long precision, NumberToLongConverter<T> numberToLongConverter, NumberToDoubleConverter<T> numberToDoubleConverter)
		{
			switch (token.Ieee488Format)
			{
				case FormatString488NumericFormat.NR1:
					PrintInteger<T>(data, token.Alignment, token.Padding, token.ForceLeadingSign, 10, false, String.Empty, width, precision, value, numberToLongConverter);
					break;

				case FormatString488NumericFormat.NR2:
					PrintFloat<T>(data, token.Alignment, token.Padding, token.ForceLeadingSign, GetFloatFormat('f', precision), width, value, numberToDoubleConverter);
					break;

				case FormatString488NumericFormat.NR3:
					// NR3 uses a lowercase exponent only when the token's type code is 'e'.
					// Otherwise, for example, 1234.5 with precision 2 formats through "{0:E2}" as
					// "1.23E+003", since the .NET E format shows at least three exponent digits.
					char typeCode = (token.TypeCode == 'e') ? 'e' : 'E';

					PrintFloat<T>(data, token.Alignment, token.Padding,
						token.ForceLeadingSign, GetFloatFormat(typeCode, precision),
						width, value, numberToDoubleConverter);
					break;

				case FormatString488NumericFormat.Hex:
					// Hex digits are always upper case after the "#H" prefix, so 255 prints
					// "#HFF".
					PrintInteger<T>(data, token.Alignment, token.Padding, false, 16, true, "#H", width, precision, value, numberToLongConverter);
					break;

				case FormatString488NumericFormat.Octal:
					PrintInteger<T>(data, token.Alignment, token.Padding, false, 8, false, "#Q", width, precision, value, numberToLongConverter);
					break;

				case FormatString488NumericFormat.Binary:
					PrintInteger<T>(data, token.Alignment, token.Padding, false, 2, false, "#B", width, precision, value, numberToLongConverter);
					break;

				default:
					throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.Unexpected488NumericTypeCode, token.Ieee488Format));
			}
		}
		private delegate long NumberToLongConverter<T>(T value);
		/// <summary>
		/// Builds one integer field at the end of data in a fixed order: prefix, digits, precision
		/// zeros, forced sign, then width padding. The field starts at loc, so all length measures
		/// count only this field even when the builder already holds text.
		/// </summary>
		private static void PrintInteger<T>(StringBuilder data, PrintfAlignment alignment, PrintfPadding padding, bool forceSign, int radix, bool upperCase, string prefix488, long width, long precision, T value, NumberToLongConverter<T> converter)
		{
			int loc = data.Length;
			data.Append(prefix488); // 488.2 prefix if any, length can be inferred from prefix string

			long intValue = converter(value);

			if (upperCase)
				data.Append(Convert.ToString(intValue, radix).ToUpperInvariant()); // number as text
			else
				data.Append(Convert.ToString(intValue, radix)); // number as text

			// Precision is the minimum digit count, excluding the prefix and a minus sign. For 42
			// with precision 5, the field "42" is shorter, so three zeros are inserted and the
			// result is "00042".
			if (precision != FormatStringToken.UnspecifiedFieldValue && precision > (data.Length - loc - prefix488.Length - (data[loc] == '-' ? 1 : 0)))
			{
				if (prefix488.Length > 0)
				{
					// Zeros go after the two-character prefix, and the count works out to
					// precision minus the digit count: 255 in Hex with precision 4 is "#HFF", 4 >
					// 2, so two zeros give "#H00FF".
					StringBuilderUtility.Insert(data, loc + 2,
						"0", (precision - (data.Length - loc) + prefix488.Length));
				}
				else
				{
					if (data[loc] == '-')
					{
						// For a negative value the zeros go after '-', and the +1 leaves the sign
						// out of the count: -5 with precision 3 gives "-" and then "005".
						StringBuilderUtility.Insert(data, loc + 1,
							"0", precision - (data.Length - loc) + 1);
					}
					else
						StringBuilderUtility.Insert(data, loc,
							"0", (precision - (data.Length - loc)));
				}
			}

			// The '+' is added after precision padding, so it never counts as a digit. Only the
			// decimal paths ever pass forceSign as true.
			if (forceSign && intValue >= 0)
				data.Insert(loc, '+');

			// Width covers the whole field, including any prefix and sign. Left justification
			// always pads on the right with spaces, even when zero padding was requested.
			if (width != FormatStringToken.UnspecifiedFieldValue && width > (data.Length - loc))
			{
				if (alignment == PrintfAlignment.LeftJustified)
					StringBuilderUtility.Append(data, ' ', (width - (data.Length - loc)));
				else
				{
					if (padding == PrintfPadding.Zeroes)
					{
						if (prefix488.Length > 0)
							StringBuilderUtility.Insert(data, loc + 2,
								"0", (width - (data.Length - loc)));
						else
						{
							// Zeros go after a sign so it stays in front: -42 with width 6 and
							// zero padding is "-42", gets three zeros at loc + 1, and becomes
							// "-00042".
							if (data[loc] == '+' || data[loc] == '-')
								StringBuilderUtility.Insert(data, loc + 1,
									"0", width - (data.Length - loc));
							else
								StringBuilderUtility.Insert(data, loc,
									"0", (width - (data.Length - loc)));
						}
					}
					else
						StringBuilderUtility.Insert(data, loc, " ", (width - (data.Length - loc)));
				}
			}
		}
		/// <summary>
		/// Builds a composite format "{0:&lt;code&gt;&lt;precision&gt;}" and uses 6 when no
		/// precision was given, so 'f' with precision 3 gives "{0:f3}" and 3.14159 prints "3.142".
		/// The .NET rules for e, f and g apply, not C's.
		/// </summary>
		private static string GetFloatFormat(char typeCode, long precision)
		{
			precision = (precision == FormatStringToken.UnspecifiedFieldValue) ? 6 : precision;
			return "{0:" + typeCode + precision + "}";
		}
		private delegate double NumberToDoubleConverter<T>(T value);
		/// <summary>
		/// Lays out a float field like PrintInteger, but with no prefix and no precision step,
		/// because precision is already inside the format string. The invariant culture always
		/// makes the decimal separator a '.'.
		/// </summary>
		private static void PrintFloat<T>(StringBuilder data, PrintfAlignment alignment, PrintfPadding padding, bool forceSign, string format, long width, T value, NumberToDoubleConverter<T> converter)
		{
			int loc = data.Length;
			double doubleValue = converter(value);

			data.AppendFormat(CultureInfo.InvariantCulture, format, doubleValue);

			// Zero counts as non-negative, so forced sign with "{0:f2}" turns 0.0 into "+0.00".
			if (forceSign && doubleValue >= 0)
				data.Insert(loc, '+');

			if (width != FormatStringToken.UnspecifiedFieldValue && width > (data.Length - loc))
			{
				if (alignment == PrintfAlignment.LeftJustified)
					StringBuilderUtility.Append(data, ' ', (width - (data.Length - loc)));
				else
				{
					if (padding == PrintfPadding.Zeroes)
					{
						// Zero padding goes after a leading sign: -1.5 with f1 and width 6 is
						// "-1.5", gets two zeros at loc + 1, and becomes "-001.5".
						if (data[loc] == '+' || data[loc] == '-')
							StringBuilderUtility.Insert(data, loc + 1,
								"0", width - (data.Length - loc));
						else
							StringBuilderUtility.Insert(data, loc,
								"0", (width - (data.Length - loc)));
					}
					else
						StringBuilderUtility.Insert(data, loc, " ", (width - (data.Length - loc)));
				}
			}
		}

		/// <summary>
		/// Formats every list element separately with the same width, precision and quoting, and
		/// joins the results with commas. A string array {"a", "bc"} with double quotes prints
		/// "a","bc" with the quotes included.
		/// </summary>
		private static void PrintStringList(IBufferedWriter writer, ITypeFormatter typeFormatter, PrintfStringListToken token, IList args, ref int argIndex)
		{
			long width = token.Width;
			if (token.WidthIsVariable)
				width = GetArg<int>(args, ref argIndex);

			long precision = token.Precision;
			if (token.PrecisionIsVariable)
				precision = GetArg<int>(args, ref argIndex);

			using ArrayArg input = GetArrayArg(args, ref argIndex, token);

			StringBuilder data = new StringBuilder();
			// For an object array, ElementType is the type of its first element, so an object
			// array that starts with a string also takes this path.
			if (input.ElementType == typeof(string))
			{
				for (int i = 0; i < input.Length; ++i)
				{
					string str = input.GetElement<string>(i);
					PrintString(data, token.Alignment, token.QuoteHandling, width, precision, str);
					data.Append(',');
				}
			}
			else if (typeFormatter != null && typeFormatter.IsSupported(input.ElementType))
			{
				for (int i = 0; i < input.Length; ++i)
				{
					// Non-string elements are converted to the array's element type and then
					// rendered by the type formatter; the formatter must support that type, or the
					// else branch throws.
					object converted = Convert.ChangeType(input.GetElement<object>(i), input.ElementType);
					string str = CustomObjectToString(typeFormatter, converted);

					PrintString(data, token.Alignment, token.QuoteHandling, width, precision, str);
					data.Append(',');
				}
			}
			else
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
					Resources.UnsupportedDataType, input.ElementType.FullName));
			}

			// Removes the comma after the last element; an empty string array writes an empty
			// string.
			if (data.Length > 0)
				data.Remove(data.Length - 1, 1);

			writer.Write(data.ToString(), false);
		}

		/// <summary>
		/// Prints a single character without any quotes. The argument goes through
		/// Convert.ChangeType, so an int 65 prints "A". Precision 0 truncates it to an empty field,
		/// which width then pads with spaces.
		/// </summary>
		private static void PrintCharacter(IBufferedWriter writer, PrintfCharacterToken token, IList args, ref int argIndex)
		{
			long width = token.Width;
			if (token.WidthIsVariable)
				width = GetArg<int>(args, ref argIndex);

			long precision = token.Precision;
			if (token.PrecisionIsVariable)
				precision = GetArg<int>(args, ref argIndex);

			char ch = GetArg<char>(args, ref argIndex);

			StringBuilder data = new StringBuilder();
			PrintString(data, token.Alignment, PrintfQuoteHandling.None, width, precision, ch.ToString());

			writer.Write(data.ToString(), false);
		}
		private static void PrintString(IBufferedWriter writer, ITypeFormatter typeFormatter, PrintfStringToken token, IList args, ref int argIndex)
		{
			long width = token.Width;
			if (token.WidthIsVariable)
				width = GetArg<int>(args, ref argIndex);

			long precision = token.Precision;
			if (token.PrecisionIsVariable)
				precision = GetArg<int>(args, ref argIndex);

			// Takes a string argument as it is; any other object must be supported by the type
			// formatter.
			string str = GetStringArg(typeFormatter, args, ref argIndex);

			StringBuilder data = new StringBuilder();
			PrintString(data, token.Alignment, token.QuoteHandling, width, precision, str);

			writer.Write(data.ToString(), false);
		}
		/// <summary>
		/// Truncates the text to precision, then wraps it in quotes, then pads to width with spaces
		/// only, never zeros. Precision counts only the characters of the value, while width also
		/// counts the quotes: "hello" with precision 3, double quotes and width 7 becomes two
		/// spaces followed by "hel" in quotes.
		/// </summary>
		private static void PrintString(StringBuilder data, PrintfAlignment alignment, PrintfQuoteHandling quoteHandling, long width, long precision, string value)
		{
			int loc = data.Length;
			if (precision != FormatStringToken.UnspecifiedFieldValue && precision < value.Length)
				data.Append(value.Substring(0, checked((int)precision)));
			else
				data.Append(value);

			if (quoteHandling == PrintfQuoteHandling.SingleQuotes)
			{
				data.Insert(loc, '\'');
				data.Append('\'');
			}
			else if (quoteHandling == PrintfQuoteHandling.DoubleQuotes)
			{
				data.Insert(loc, '"');
				data.Append('"');
			}

			if (width != FormatStringToken.UnspecifiedFieldValue && width > (data.Length - loc))
			{
				if (alignment == PrintfAlignment.LeftJustified)
					StringBuilderUtility.Append(data, ' ', (width - (data.Length - loc)));
				else
					StringBuilderUtility.Insert(data, loc, " ", (width - (data.Length - loc)));
			}
		}

		/// <summary>
		/// Writes an IEEE 488.2 block: the standard form has a definite length header, the other
		/// form is open-ended. The ArrayArg is disposed when the method returns, releasing any pin
		/// after the bytes are written.
		/// </summary>
		private static void PrintBinaryBlock(IBufferedWriter writer, PrintfBinaryBlockToken token, IList args, ref int argIndex)
		{
			using ArrayArg input = GetArrayArg(args, ref argIndex, token);

			// Validation
			ValidateBinaryDataType(token, input.ElementType, argIndex);

			lock (writer.SyncRoot)
			{
				// In TMC Block binary data (also known as TMC arbitrary block format), the data block would be preceded with a descriptor
				if (token.BlockType == PrintfBinaryBlockType.Definite)
				{
					// The byte count is the element count times the size of the token's data type.
					// Six shorts give 12 bytes, so the header is "#", "2" and "12", that is
					// "#212", before the data.
					long dataLength = input.Length * ByteUtility.SizeOfNumeric(token.DataType);
					string dataLengthText = dataLength.ToString(CultureInfo.InvariantCulture);

					writer.Write('#', false);

					// Next, the decimal value of the length of the 'Description length'. A 12 byte block would have '2' for this value.
					writer.Write(dataLengthText.Length.ToString(CultureInfo.InvariantCulture), false);

					// Then, convert the length of the data block to a decimal text string for example, '12'.
					writer.Write(dataLengthText, false);

					// Block data always has each element's bytes swapped, whatever byte order the
					// token carries.
					PrintRawBinary(writer, input, token.DataType, true, argIndex);
				}
				else
				{
					// For 488.2/Other format block data (also known as SCPI arbitrary block format), the data block would be preceded with '0'
					writer.Write("#0", false);

					PrintRawBinary(writer, input, token.DataType, true, argIndex);

					// For 488.2 Other block usage, the end of block must include the communication protocol's end of message terminator character.
					writer.Write('\n', true);
				}
			}
		}
		/// <summary>
		/// Checks that the argument's element type fits the token's data type. Signed and unsigned
		/// types of the same width are interchangeable, float and double must match exactly, and
		/// 64-bit integers are refused for blocks but allowed for raw binary.
		/// </summary>
		private static void ValidateBinaryDataType(PrintfBinaryToken token, Type inputElementType, int argIndex)
		{
			TypeCode inputTypeCode = Type.GetTypeCode(inputElementType);

			switch (Type.GetTypeCode(token.DataType))
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
					if (!(inputTypeCode == TypeCode.Byte || inputTypeCode == TypeCode.SByte))
						throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.FormatStringTypeMismatch, argIndex, inputElementType.Name + "[]"));
					break;

				case TypeCode.Int16:
				case TypeCode.UInt16:
					if (!(inputTypeCode == TypeCode.Int16 || inputTypeCode == TypeCode.UInt16))
						throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.FormatStringTypeMismatch, argIndex, inputElementType.Name + "[]"));
					break;

				case TypeCode.Int32:
				case TypeCode.UInt32:
					if (!(inputTypeCode == TypeCode.Int32 || inputTypeCode == TypeCode.UInt32))
						throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.FormatStringTypeMismatch, argIndex, inputElementType.Name + "[]"));
					break;

				case TypeCode.Int64:
				case TypeCode.UInt64:
					if (token is PrintfBinaryBlockToken)
						throw new InvalidOperationException(Resources.BinaryBlockOfLongNotSupported);
					if (!(inputTypeCode == TypeCode.Int64 || inputTypeCode == TypeCode.UInt64))
						throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.FormatStringTypeMismatch, argIndex, inputElementType.Name + "[]"));
					break;

				case TypeCode.Single:
					if (inputTypeCode != TypeCode.Single)
						throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.FormatStringTypeMismatch, argIndex, inputElementType.Name + "[]"));
					break;

				case TypeCode.Double:
					if (inputTypeCode != TypeCode.Double)
						throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.FormatStringTypeMismatch, argIndex, inputElementType.Name + "[]"));
					break;

				default:
					throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.FormatStringTypeMismatch, argIndex, inputElementType.Name + "[]"));
			}
		}
		/// <summary>
		/// Raw binary output has no header. Bytes are swapped unless the token's byte order is
		/// LittleEndian.
		/// </summary>
		private static void PrintRawBinary(IBufferedWriter writer, PrintfRawBinaryToken token, IList args, ref int argIndex)
		{
			using ArrayArg input = GetArrayArg(args, ref argIndex, token);

			// Validation
			ValidateBinaryDataType(token, input.ElementType, argIndex);

			if (input.IsObjectArray)
			{
				for (int i = 0; i < input.Length; ++i)
				{
					// Every element must have exactly the token's data type. This is stricter than
					// ValidateBinaryDataType, which only looked at the first element's type and
					// accepts signed and unsigned types of the same width.
					if (input.GetElement<object>(i).GetType() != token.DataType)
					{
						throw new ArgumentException(Resources.MixedDataTypesInObjectArray);
					}
				}
				PrintRawBinaryFromObjectArray(writer, input, token.DataType, token.ByteOrder != ByteOrder.LittleEndian, argIndex);
			}
			else
			{
				PrintRawBinary(writer, input, token.DataType, token.ByteOrder != ByteOrder.LittleEndian, argIndex);
			}
		}
		/// <summary>
		/// Object arrays are not pinned, so each boxed element is read into a local, swapped in
		/// place there if requested, and written from that local's address. A signed integer is
		/// taken as the unsigned type of its width.
		/// </summary>
		private unsafe static void PrintRawBinaryFromObjectArray(IBufferedWriter writer, ArrayArg input, Type elementType, bool swapBytes, int argIndex)
		{
			lock (writer.SyncRoot)
			{
				switch (Type.GetTypeCode(elementType))
				{
					case TypeCode.SByte:
					case TypeCode.Byte:
						{
							for (int i = 0; i < input.Length; ++i)
							{
								byte d = input.GetElement<object>(i) is sbyte s ? unchecked((byte)s) : input.GetElement<byte>(i);
								writer.Write(&d, 0, 1, false);
							}
							break;
						}
					case TypeCode.Int16:
					case TypeCode.UInt16:
						{
							for (int i = 0; i < input.Length; ++i)
							{
								ushort v = input.GetElement<object>(i) is short s ? unchecked((ushort)s) : input.GetElement<ushort>(i);
								if (swapBytes)
									ByteUtility.SwapTwoBytes(&v);
								writer.Write((byte*)&v, 0, sizeof(ushort), false);
							}
							break;
						}
					case TypeCode.Int32:
					case TypeCode.UInt32:
						{
							for (int i = 0; i < input.Length; ++i)
							{
								uint v = input.GetElement<object>(i) is int s ? unchecked((uint)s) : input.GetElement<uint>(i);
								if (swapBytes)
									ByteUtility.SwapFourBytes(&v);
								writer.Write((byte*)&v, 0, sizeof(uint), false);
							}
							break;
						}
					case TypeCode.Int64:
					case TypeCode.UInt64:
						{
							for (int i = 0; i < input.Length; ++i)
							{
								ulong v = input.GetElement<object>(i) is long s ? unchecked((ulong)s) : input.GetElement<ulong>(i);
								if (swapBytes)
									ByteUtility.SwapEightBytes(&v);
								writer.Write((byte*)&v, 0, sizeof(ulong), false);
							}
							break;
						}
					case TypeCode.Single:
						{
							for (int i = 0; i < input.Length; ++i)
							{
								float v = input.GetElement<float>(i);
								if (swapBytes)
									ByteUtility.SwapFourBytes(&v);
								writer.Write((byte*)&v, 0, sizeof(float), false);
							}
							break;
						}
					case TypeCode.Double:
						{
							for (int i = 0; i < input.Length; ++i)
							{
								double v = input.GetElement<double>(i);
								if (swapBytes)
									ByteUtility.SwapEightBytes(&v);
								writer.Write((byte*)&v, 0, sizeof(double), false);
							}
							break;
						}
					default:
						throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.FormatStringTypeMismatch, argIndex, elementType.Name + "[]"));
				}
			}
		}
		/// <summary>
		/// Reads straight from ArrayPointer, which points either into a pinned primitive array or
		/// into caller memory. Without swapping, the whole region goes out in one write of Length
		/// times the element size. With swapping, each element is copied to a local first, so the
		/// source memory is never modified. An object array has no ArrayPointer and is written
		/// element by element instead.
		/// </summary>
		private unsafe static void PrintRawBinary(IBufferedWriter writer, ArrayArg input, Type elementType, bool swapBytes, int argIndex)
		{
			if (input.IsObjectArray)
			{
				PrintRawBinaryFromObjectArray(writer, input, elementType, swapBytes, argIndex);
				return;
			}

			lock (writer.SyncRoot)
			{
				switch (Type.GetTypeCode(elementType))
				{
					case TypeCode.SByte:
					case TypeCode.Byte:
						{
							// No byte swapping needed for 8-bit data
							// All data in raw binary array is converted to a series of bytes and serialized
							// Format % specifer only supports 8-bit byte and 16/32/64 of bits of Int and Float
							void* pArray = input.ArrayPointer.ToPointer();
							writer.Write((byte*)pArray, 0, input.Length, false);
							break;
						}
					case TypeCode.Int16:
					case TypeCode.UInt16:
						{
							void* pArray = input.ArrayPointer.ToPointer();
							if (swapBytes)
							{
								for (int i = 0; i < input.Length; ++i)
								{
									ushort data = *((ushort*)pArray + i);
									ByteUtility.SwapTwoBytes(&data);
									writer.Write((byte*)&data, 0, sizeof(ushort), false);
								}
							}
							else
								writer.Write((byte*)pArray, 0, input.Length * sizeof(ushort), false);

							break;
						}
					case TypeCode.Int32:
					case TypeCode.UInt32:
						{
							void* pArray = input.ArrayPointer.ToPointer();
							if (swapBytes)
							{
								for (int i = 0; i < input.Length; ++i)
								{
									uint data = *((uint*)pArray + i);
									ByteUtility.SwapFourBytes(&data);
									writer.Write((byte*)&data, 0, sizeof(uint), false);
								}
							}
							else
								writer.Write((byte*)pArray, 0, input.Length * sizeof(uint), false);

							break;
						}
					case TypeCode.Int64:
					case TypeCode.UInt64:
						{
							void* pArray = input.ArrayPointer.ToPointer();
							if (swapBytes)
							{
								for (int i = 0; i < input.Length; ++i)
								{
									ulong data = *((ulong*)pArray + i);
									ByteUtility.SwapEightBytes(&data);
									writer.Write((byte*)&data, 0, sizeof(ulong), false);
								}
							}
							else
								writer.Write((byte*)pArray, 0, input.Length * sizeof(ulong), false);

							break;
						}
					case TypeCode.Single:
						{
							void* pArray = input.ArrayPointer.ToPointer();
							if (swapBytes)
							{
								for (int i = 0; i < input.Length; ++i)
								{
									float data = *((float*)pArray + i);
									ByteUtility.SwapFourBytes(&data);
									writer.Write((byte*)&data, 0, sizeof(float), false);
								}
							}
							else
								writer.Write((byte*)pArray, 0, input.Length * sizeof(float), false);

							break;
						}
					case TypeCode.Double:
						{
							void* pArray = input.ArrayPointer.ToPointer();
							if (swapBytes)
							{
								for (int i = 0; i < input.Length; ++i)
								{
									double data = *((double*)pArray + i);
									ByteUtility.SwapEightBytes(&data);
									writer.Write((byte*)&data, 0, sizeof(double), false);
								}
							}
							else
								writer.Write((byte*)pArray, 0, input.Length * sizeof(double), false);

							break;
						}
					default:
						throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.FormatStringTypeMismatch, argIndex, elementType.Name + "[]"));
				}
			}
		}
		/// <summary>
		/// Strings pass through unchanged; any other argument needs the type formatter.
		/// </summary>
		private static string GetStringArg(ITypeFormatter typeFormatter, IList args, ref int argIndex)
		{
			// Taken as it is: converting to object would refuse any argument that is not IConvertible.
			if (argIndex == args.Count)
				throw new ArgumentException(Resources.NotEnoughInputArguments);
			object data = args[argIndex++];

			string str = data as string;
			if (str != null)
				return str;

			return CustomObjectToString(typeFormatter, data);
		}
		/// <summary>
		/// Uses the type formatter only when one is given and it reports the object's runtime type
		/// as supported; otherwise throws ArgumentException naming that type.
		/// </summary>
		private static string CustomObjectToString(ITypeFormatter typeFormatter, object value)
		{
			Type type = value.GetType();

			if (typeFormatter != null && typeFormatter.IsSupported(type))
				return typeFormatter.ToString(value);

			throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.UnsupportedDataType, type.FullName));
		}
		/// <summary>
		/// Returns the next argument converted to T with the invariant culture and advances the
		/// cursor. Running out of arguments throws ArgumentException. Only InvalidCastException is
		/// turned into a FormatException; FormatException or OverflowException from ChangeType pass
		/// through as they are.
		/// </summary>
		private static T GetArg<T>(IList args, ref int argIndex)
		{
			if (argIndex == args.Count)
				throw new ArgumentException(Resources.NotEnoughInputArguments);

			T data = default(T);
			try
			{
				data = (T)Convert.ChangeType(args[argIndex++], typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (InvalidCastException)
			{
				// The cursor was already advanced, so argIndex here is the one-based position of
				// the failed argument, and argIndex - 1 points back at it.
				throw new FormatException(string.Format(CultureInfo.CurrentCulture,
					Resources.FormatStringTypeMismatch, argIndex, args[argIndex - 1].GetType().Name));
			}
			return data;
		}

		/// <summary>
		/// Reads a variable length first, if the token has one, and then the array argument. That
		/// argument can be an IntPtr, a real array, or, as the first argument, the whole argument
		/// list itself.
		/// </summary>
		private static ArrayArg GetArrayArg(IList args, ref int argIndex, IPrintfArrayToken token)
		{
			if (argIndex == args.Count)
				throw new ArgumentException(Resources.NotEnoughInputArguments);

			long count = token.Length;
			if (token.LengthIsVariable)
				count = GetArg<int>(args, ref argIndex);

			object input = args[argIndex++];
			// A pointer has no length of its own, so the token must give one, fixed or variable.
			// Element type and size come from the token's DataType.
			if (input is IntPtr)
			{
				if (token.LengthIsUnspecified)
					throw new InvalidOperationException(Resources.MissingLengthSpecifierForPointerArgument);

				return new ArrayArg((IntPtr)input, token.DataType, count);
			}

			Array array = input as Array;
			if (array == null)
			{
				// We can either have a plain array or a set of input arguments that we can convert to an array.

				// We need to special case the first argument for the array
				if (argIndex > 1)
					throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.FormatStringTypeMismatch, argIndex, args[argIndex - 1].GetType().Name));

				// Convert the argument list to an array
				array = (object[])args;
			}

			// A fixed length longer than the array throws, while a variable length is clipped
			// without error: an array of 5 with a variable count of 8 yields 5 elements. With no
			// length, the whole array is used.
			if (!token.LengthIsUnspecified && token.Length > array.Length)
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.TooManyListItemsRequested, token.Length, array.Length));

			return new ArrayArg(array, token.LengthIsUnspecified ? array.Length : Math.Min(array.Length, count));
		}

		/// <summary>
		/// Casts long counts and indexes to int with checked conversions, so values beyond int
		/// range throw OverflowException instead of wrapping.
		/// </summary>
		private static class StringBuilderUtility
		{
			internal static void Insert(StringBuilder builder, long index, string value, long count)
			{
				int indexInt = checked((int)index);
				int countInt = checked((int)count);

				builder.Insert(indexInt, value, countInt);
			}
			internal static void Append(StringBuilder builder, char c, long repeatCount)
			{
				int countInt = checked((int)repeatCount);

				builder.Append(c, countInt);
			}
		}

		/// <summary>
		/// Wraps an array argument as either a raw pointer or a managed array. It must be disposed,
		/// as the using declarations above do, so that a pinned array is released.
		/// </summary>
		private sealed class ArrayArg : IDisposable
		{
			internal ArrayArg(IntPtr pArray, Type elementType, long length)
			{
				this.ArrayPointer = pArray;
				this.ElementType = elementType;
				this.Length = length;
				this.ArrayHandle = null;
				this.Array = null;
			}
			internal ArrayArg(Array array, long length)
			{
				this.Array = array;
				this.Length = length;
				this.ElementType = array.GetType().GetElementType();
				// For object arrays the element type is taken from the first element, so an empty
				// object array cannot be typed and throws FormatException. Object arrays are never
				// pinned, and ArrayPointer stays IntPtr.Zero for them.
				if (ElementType == typeof(object))
				{
					this.IsObjectArray = true;
					// use first object type to flag the data type
					if (this.Array.Length > 0)
					{
						this.ElementType = this.Array.GetValue(0).GetType();
					}
					else
					{
						throw new FormatException(Resources.CannotUseEmptyObjectArray);
					}
				}
				else if (ElementType.IsPrimitive)
				{
					// Primitive arrays are pinned so their address stays valid until Dispose.
					// Non-primitive arrays such as string[] get no pointer and can only be read
					// through GetElement.
					this.ArrayHandle = GCHandle.Alloc(this.Array, GCHandleType.Pinned);
					this.ArrayPointer = this.ArrayHandle.Value.AddrOfPinnedObject();
				}
			}

			private GCHandle? ArrayHandle { get; set; }
			internal IntPtr ArrayPointer { get; private set; }
			private Array Array { get; set; }
			internal Type ElementType { get; private set; }
			internal long Length { get; private set; }
			internal bool IsObjectArray { get; private set; }

			/// <summary>
			/// Works only on a managed array; a pointer-backed ArrayArg throws
			/// InvalidOperationException. For value types the cast is an unbox, so TElement must
			/// match the boxed element's type.
			/// </summary>
			public TElement GetElement<TElement>(int index)
			{
				if (Array != null)
					return (TElement)Array.GetValue(index);
				else
					throw new InvalidOperationException();
			}

			/// <summary>
			/// Frees the pin only when one was taken. Pointer-backed instances are left alone,
			/// because their memory belongs to the caller.
			/// </summary>
			void IDisposable.Dispose()
			{
				if (ArrayHandle.HasValue)
					ArrayHandle.Value.Free();
			}
		}
	}
}
