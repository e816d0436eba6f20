/*
 * Checks what the formatted writer sends for characters, numbers, lists, binary blocks and
 * printf-style formats by comparing Sent(session) from Loopback with exact expected text. Writes
 * stay buffered until a flush, a WriteLine or a block that ends itself, and the expected strings
 * show '|' after each message ended that way. Other tests cover which encodings accept 64-bit
 * blocks, refusal of bad encodings, null data and bad printf formats or arguments, and a custom
 * ITypeFormatter supplying the text for a type printf cannot format itself.
 */
using Calvarix.Visa.FormattedIO;
using static Calvarix.Visa.Tests.Loopback;

namespace Calvarix.Visa.Tests;

public class FormattedWriteTests
{
    [Theory, InlineData(Gpib), InlineData(Socket)]
    public void TextWritesAreBufferedUntilFlushed(string resource)
    {
        var io = Open(resource, out var session);
        io.Write('A'); io.Write("bc"); io.Write(-12L); io.Write(34UL); io.Write(1.5);
        // Nothing is sent before a flush.
        Assert.Equal("", Sent(session));
        // FlushWrite(false) sends without ending the message, so the only '|' comes after
        // FlushWrite(true) follows the space; doubles print with six decimals, as in 1.500000.
        io.FlushWrite(false);
        io.Write(' '); io.FlushWrite(true);
        // Each WriteLine form sends its line and ends the message.
        io.WriteLine(); io.WriteLine('x'); io.WriteLine("yz"); io.WriteLine(-1L); io.WriteLine(2UL); io.WriteLine(0.25);
        Assert.Equal("Abc-12341.500000 |\n|x\n|yz\n|-1\n|2\n|0.250000\n|", Sent(session));
    }

    [Theory, InlineData(Gpib), InlineData(Serial)]
    public void ListWritesOfEachElementType(string resource)
    {
        var io = Open(resource, out var session);
        io.WriteList(new byte[] { 1, 255 }); io.Write(';');
        // Index 1 with count 2 of {9, -1, -128} writes "-1,-128".
        io.WriteList(new sbyte[] { 9, -1, -128 }, 1, 2); io.Write(';');
        io.WriteList(new short[] { -300 }); io.Write(';');
        io.WriteList(new ushort[] { 65535 }); io.Write(';');
        io.WriteList(new int[] { int.MinValue, 7 }); io.Write(';');
        io.WriteList(new uint[] { 4000000000 }); io.Write(';');
        io.WriteList(new long[] { -5, long.MaxValue }); io.Write(';');
        io.WriteList(new ulong[] { 6 }); io.Write(';');
        io.WriteList(new float[] { 0.5f, -2 }); io.Write(';');
        io.WriteList(new double[] { 1.25 });
        // This WriteLineList writes "4" and ends the message, which carries all the unflushed
        // WriteList output with it.
        io.WriteLineList(new byte[] { 3, 4 }, 1, 1);
        io.WriteLineList(new sbyte[] { -3 }); io.WriteLineList(new short[] { 3 }); io.WriteLineList(new ushort[] { 3 });
        io.WriteLineList(new int[] { 3 }); io.WriteLineList(new uint[] { 3 }); io.WriteLineList(new long[] { 3 });
        io.WriteLineList(new ulong[] { 3 }); io.WriteLineList(new float[] { 3 }); io.WriteLineList(new double[] { 3, 4 });
        Assert.Equal("1,255;-1,-128;-300;65535;-2147483648,7;4000000000;-5,9223372036854775807;6;0.500000,-2.000000;1.250000" +
            "4\n|-3\n|3\n|3\n|3\n|3\n|3\n|3\n|3.000000\n|3.000000,4.000000\n|", Sent(session));
    }

    [Theory]
    [InlineData(Gpib, BinaryEncoding.DefiniteLengthBlockData, "#14\x00\x01\xFF\xFE")]
    [InlineData(Socket, BinaryEncoding.DefiniteLengthBlockData, "#14\x00\x01\xFF\xFE")]
    [InlineData(Gpib, BinaryEncoding.IndefiniteLengthBlockData, "#0\x00\x01\xFF\xFE\n")]
    [InlineData(Socket, BinaryEncoding.RawBigEndian, "\x00\x01\xFF\xFE")]
    [InlineData(Gpib, BinaryEncoding.RawLittleEndian, "\x01\x00\xFE\xFF")]
    public void BinaryWritesInEachEncoding(string resource, BinaryEncoding encoding, string block)
    {
        var io = Open(resource, out var session);
        io.BinaryEncoding = encoding;
        // Index 1 with count 2 of {9, 1, -2} yields the same two values as the next write, so both
        // blocks match: a header with one length digit and length 4 for two 16-bit values,
        // big-endian in the block and raw big-endian forms and byte-swapped in raw little-endian.
        io.WriteBinary(new short[] { 9, 1, -2 }, 1, 2);
        io.WriteBinaryAndFlush(new short[] { 1, -2 });
        // Only the indefinite-length block ends its own message.
        Assert.Equal(encoding == BinaryEncoding.IndefiniteLengthBlockData ? block + "|" + block + "|" : block + block + "|", Sent(session));
    }

    [Fact]
    public void BinaryWritesOfEveryWidthAndRawFloats()
    {
        var io = Open(Gpib, out var session);
        // Definite-length headers follow the element width: #11, #12, #14 and #18 for 1, 2, 4 and
        // 8 bytes per value.
        io.WriteBinary(new byte[] { 0x41 }); io.WriteBinary(new sbyte[] { -1 }); io.WriteBinary(new ushort[] { 0x4243 });
        io.WriteBinary(new int[] { 0x44454647 }); io.WriteBinary(new uint[] { 1 }); io.WriteBinary(new float[] { 1 });
        io.WriteBinaryAndFlush(new double[] { -2 });
        Assert.Equal("#11A#11\xFF#12BC#14DEFG#14\0\0\0\x01#14\x3F\x80\0\0#18\xC0\0\0\0\0\0\0\0|", Sent(session));
        io.BinaryEncoding = BinaryEncoding.RawLittleEndian;
        // Under RawLittleEndian the 64-bit overloads are accepted and write eight bytes per value
        // with no header.
        io.WriteBinary(new long[] { 1 }); io.WriteBinary(new ulong[] { 2 }, 0, 1); io.WriteBinaryAndFlush(new float[] { 1 }, 0, 1);
        Assert.Equal("\x01\0\0\0\0\0\0\0\x02\0\0\0\0\0\0\0\0\0\x80\x3F|", Sent(session));
    }

    [Theory]
    [InlineData(BinaryEncoding.DefiniteLengthBlockData, typeof(InvalidOperationException))]
    [InlineData(BinaryEncoding.IndefiniteLengthBlockData, typeof(InvalidOperationException))]
    [InlineData(BinaryEncoding.RawBigEndian, typeof(ArgumentNullException))]
    [InlineData((BinaryEncoding)7, typeof(ArgumentNullException))]
    public void SixtyFourBitBlocksNeedARawEncoding(BinaryEncoding encoding, Type expected)
    {
        var io = Open(Gpib);
        io.BinaryEncoding = encoding;
        // The block encodings throw InvalidOperationException before the null array is examined;
        // the raw encoding and the unknown value 7 reach the null check instead.
        Assert.Throws(expected, () => io.WriteBinary((long[])null!));
        Assert.Throws(expected, () => io.WriteBinary((ulong[])null!, 0, 0));
    }

    [Fact]
    public void AnUnknownEncodingIsRefusedBeforeAnythingIsWritten()
    {
        var io = Open(Gpib, out var session);
        io.BinaryEncoding = (BinaryEncoding)7;
        // A count of 0 writes nothing and is accepted even with the unknown encoding; the full
        // array then throws before any byte is sent.
        io.WriteBinary(new byte[] { 1 }, 0, 0);
        Assert.Throws<InvalidOperationException>(() => io.WriteBinaryAndFlush(new byte[] { 1 }));
        Assert.Equal("", Sent(session));
    }

    [Fact]
    public void NullDataIsRefused()
    {
        var io = Open(Gpib);
        Assert.Throws<ArgumentNullException>(() => io.Write((string)null!));
        Assert.Throws<ArgumentNullException>(() => io.WriteLine((string)null!));
        Assert.Throws<ArgumentNullException>(() => io.WriteList((double[])null!));
        Assert.Throws<ArgumentNullException>(() => io.WriteBinaryAndFlush((byte[])null!));
    }

    private sealed class Point { public int X, Y; }

    /// <summary>
    /// Lets Printf's %s format Point values: IsSupported admits only Point, and ToString writes one
    /// as (X;Y).
    /// </summary>
    private sealed class PointFormatter : ITypeFormatter
    {
        public bool IsSupported(Type type) => type == typeof(Point);
        public string ToString(object value) => $"({((Point)value).X};{((Point)value).Y})";
    }

    [Theory, InlineData(Gpib), InlineData(Serial)]
    public unsafe void PrintfFormatsArgumentsArraysAndCustomTypes(string resource)
    {
        var io = Open(resource, out var session);
        io.TypeFormatter = new PointFormatter();
        io.Printf("V%s", new Point { X = 3, Y = 4 });
        // %-4s pads "ab" to "ab  ", %05.1f turns 2.26 into "002.3", %x gives "ff", and %,s writes
        // each Point through the formatter, comma-separated.
        io.Printf("%d,%-4s|%05.1f,%x,%c,%,s;", 42, "ab", 2.26, 255, 'Z', new[] { new Point { X = 1, Y = -2 }, new Point() });
        // %,3d takes three elements; %,*hd takes its count, 2, from the argument before the short
        // array, giving "-1,7"; %Qs puts quotes around "q".
        io.Printf("%,3d;%,*hd;%Qs;", new[] { 1, 2, 3 }, 2, new short[] { -1, 7, 9 }, "q");
        // %lb writes the two values as one block of 32-bit elements, header #18 for eight bytes.
        io.Printf("%lb", 1, -2);
        // %@3e prints 1500.0 as 1.500000e+003, %% gives a percent sign, and the flush ends the
        // message.
        io.PrintfAndFlush("%@3e%%", 1500.0);
        Assert.Equal("V(3;4)42,ab  |002.3,ff,Z,(1;-2),(0;0);1,2,3;-1,7;\"q\";#18\0\0\0\x01\xFF\xFF\xFF\u00FE1.500000e+003%|", Sent(session));

        int[] values = { 10, 20, 30 };
        double[] reals = { 0.5 };
        // fixed pins both arrays so PrintfArray can read through the pointers; the count, taken
        // from the argument or from the digit after the comma, sets how many elements are read.
        fixed (int* p = values)
        fixed (double* d = reals)
        {
            // Gives "10,20"; p + 2 then starts at 30, and %,1f reads one double, 0.500000.
            io.PrintfArray("%,*d", p, 2);
            io.PrintfArray("%,1ld", p + 2);
            io.PrintfArrayAndFlush("%,1f", d);
        }
        Assert.Equal("10,20300.500000|", Sent(session));
    }

    [Fact]
    public void PrintfRefusesBadFormatsAndArguments()
    {
        var io = Open(Gpib, out var session);
        // The size modifier z, and h applied to f, are refused with FormatException.
        Assert.Throws<FormatException>(() => io.Printf("%5zd", 1));
        Assert.StartsWith("Unrecognized size modifier", Assert.Throws<FormatException>(() => io.Printf("%hf", 1.0)).Message);
        Assert.Throws<ArgumentNullException>(() => io.Printf("", 1));
        // Two directives with only one argument is an ArgumentException, raised after "1 " has
        // been written.
        Assert.Throws<ArgumentException>(() => io.Printf("%d %d", 1));
        Assert.Throws<ArgumentNullException>(() => io.Printf("%d", new object?[] { null }!));
        // This object has no formatter set, so a Point is refused whether passed alone or inside
        // an array.
        Assert.Throws<ArgumentException>(() => io.Printf("%,s", new object[] { new[] { new Point() } }));
        Assert.Throws<ArgumentException>(() => io.Printf("%s", new Point()));
        // Type mismatches are FormatException: text for %d, and a long array for %lb.
        Assert.Throws<FormatException>(() => io.Printf("%d", "text"));
        Assert.Throws<FormatException>(() => io.Printf("%lb", new object[] { new long[] { 1 } }));
        // Output of the tokens before a failing one stays in the write buffer.
        io.FlushWrite(true);
        // Only the "%d %d" call wrote anything before failing, and its "1 " is what this flush
        // sends.
        Assert.Equal("1 |", Sent(session));
    }
}
