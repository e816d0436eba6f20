/*
 * Reads back, through the formatted I/O object, what the same object wrote on the GPIB, socket and
 * serial loopback resources from Loopback. Each test first writes lines or blocks, then reads them
 * with the text, list, binary-block, skip and match readers. The expected values therefore trace
 * where each call leaves the read position for the next. Other tests check that arguments are
 * rejected before any data moves, that reads time out when nothing was sent, and how buffer sizes
 * and DiscardBuffers change what is sent and read. In the expected strings, Sent(session) shows
 * data sent but not yet read, with '|' where a message ended.
 */
using System.Text;
using static Calvarix.Visa.Tests.Loopback;

namespace Calvarix.Visa.Tests;

public class FormattedReadTests
{
    [Theory, InlineData(Gpib), InlineData(Socket)]
    public void TextReads(string resource)
    {
        var io = Open(resource);
        io.WriteLine("first second,third"); io.WriteLine("a line"); io.WriteLine("Zq"); io.WriteLine("ON");
        io.WriteLine("-42 17 2.5e3"); io.WriteLine("-7 rest"); io.WriteLine("8 rest"); io.WriteLine("0.125 rest"); io.WriteLine("x");
        // String reads stop at white space, so "first" comes back alone and the following space
        // stays in the stream.
        Assert.Equal("first", io.ReadString());
        var builder = new StringBuilder("<");
        // "%s" skips leading white space and commas and stops at the next one.
        Assert.Equal(6, io.ReadString(builder));
        // The builder overload appends and returns only the count it appended: 6 for "second", not
        // the builder's length of 7.
        Assert.Equal("<second", builder.ToString());
        // ReadString(2) stops after two characters, splitting "third"; ReadLine then returns the
        // rest without the newline.
        Assert.Equal("th", io.ReadString(2));
        Assert.Equal("ird", io.ReadLine());
        // ReadLine(builder) appends "a line", 6 characters, after the text already in the builder.
        Assert.Equal(6, io.ReadLine(builder));
        Assert.Equal("<seconda line", builder.ToString());
        Assert.Equal('Z', io.ReadChar());
        Assert.Equal('q', io.ReadChar());
        // ReadChar does not skip white space, so the line's newline comes back as a character.
        Assert.Equal('\n', io.ReadChar());
        // ReadLineChar returns 'O' and discards the rest of "ON".
        Assert.Equal('O', io.ReadLineChar());
        // Numeric reads skip the newline and spaces before each value, and "2.5e3" reads as 2500.
        Assert.Equal(-42L, io.ReadInt64());
        Assert.Equal(17UL, io.ReadUInt64());
        Assert.Equal(2500.0, io.ReadDouble());
        // The ReadLine numeric forms drop " rest" after each value, so each next read starts on a
        // new line.
        Assert.Equal(-7L, io.ReadLineInt64());
        Assert.Equal(8UL, io.ReadLineUInt64());
        Assert.Equal(0.125, io.ReadLineDouble());
        Assert.Equal("x", io.ReadLine());
    }

    [Theory, InlineData(Gpib), InlineData(Serial)]
    public void ListReadsOfEachElementType(string resource)
    {
        var io = Open(resource);
        foreach (string line in new[] { "1,2,3", "-1,-2", "300,-300", "65535", "7,8,9", "4000000000", "-5,6", "18446744073709551615", "0.5,-1.5", "2.5e-3" })
            io.WriteLine(line);
        // Only the first two elements of "1,2,3" are read; the ReadLine below discards the ",3"
        // left over.
        Assert.Equal(new byte[] { 1, 2 }, io.ReadListOfByte(2));
        io.ReadLine();
        Assert.Equal(new sbyte[] { -1, -2 }, io.ReadLineListOfSByte());
        Assert.Equal(new short[] { 300, -300 }, io.ReadLineListOfInt16());
        Assert.Equal(new ushort[] { 65535 }, io.ReadListOfUInt16(1));
        var ints = new int[4];
        // "7,8,9" goes into ints from index 1, and the count stored, 3, is returned; ints[0] keeps
        // its 0.
        Assert.Equal(3, io.ReadLineListOfInt32(ints, 1));
        Assert.Equal(new[] { 0, 7, 8, 9 }, ints);
        Assert.Equal(new uint[] { 4000000000 }, io.ReadLineListOfUInt32());
        var longs = new long[3];
        // Index 1 with count 2 puts "-5,6" into longs[1] and longs[2] and leaves longs[0] at 0.
        Assert.Equal(2, io.ReadListOfInt64(longs, 1, 2));
        Assert.Equal(new long[] { 0, -5, 6 }, longs);
        Assert.Equal(new ulong[] { ulong.MaxValue }, io.ReadLineListOfUInt64());
        Assert.Equal(new[] { 0.5f, -1.5f }, io.ReadLineListOfSingle());
        Assert.Equal(new[] { 0.0025 }, io.ReadLineListOfDouble());
    }

    [Theory]
    [InlineData(Gpib, BinaryEncoding.DefiniteLengthBlockData)]
    [InlineData(Socket, BinaryEncoding.DefiniteLengthBlockData)]
    [InlineData(Gpib, BinaryEncoding.IndefiniteLengthBlockData)]
    [InlineData(Socket, BinaryEncoding.IndefiniteLengthBlockData)]
    [InlineData(Socket, BinaryEncoding.RawBigEndian)]
    [InlineData(Gpib, BinaryEncoding.RawLittleEndian)]
    public void BinaryBlocksRoundTripInEveryForm(string resource, BinaryEncoding encoding)
    {
        var io = Open(resource, out var session);
        io.BinaryEncoding = encoding;
        // Raw data has no header to seek to, so only header encodings get text before the block.
        string junk = encoding <= BinaryEncoding.IndefiniteLengthBlockData ? "junk;" : "";
        // On a byte stream a block header is read while '\n' still ends reads, so only GPIB data holds it.
        short last = resource == Socket ? (short)0x0B0B : (short)0x0A0A;
        short[] values = { 1, -2, last };
        var data = new short[5];

        io.WriteBinaryAndFlush(values);
        // The plain form expects the block at the read position; the forms passed true first skip
        // the "junk;" text up to the block.
        Assert.Equal(values, io.ReadBinaryBlockOfInt16());
        io.Write(junk); io.WriteBinaryAndFlush(values);
        Assert.Equal(values, io.ReadBinaryBlockOfInt16(true));
        io.WriteBinaryAndFlush(values);
        // Index 1 with room for 4 receives the three elements and returns 3, leaving data[4] at 0.
        Assert.Equal(3, io.ReadBinaryBlockOfInt16(data, 1, 4));
        Assert.Equal(new short[] { 0, 1, -2, last, 0 }, data);
        io.Write(junk); io.WriteBinaryAndFlush(values);
        // Index 2 with count 3 overwrites the tail, giving {0, 1, 1, -2, last}.
        Assert.Equal(3, io.ReadBinaryBlockOfInt16(data, 2, 3, true));
        Assert.Equal(new short[] { 0, 1, 1, -2, last }, data);

        // The ReadLine forms also drop what follows a definite-length block.
        string tail = encoding == BinaryEncoding.DefiniteLengthBlockData ? "tail\n" : "";
        io.WriteBinary(values); io.Write(tail); io.FlushWrite(true);
        Assert.Equal(values, io.ReadLineBinaryBlockOfInt16());
        io.Write(junk); io.WriteBinary(values); io.Write(tail); io.FlushWrite(true);
        Assert.Equal(values, io.ReadLineBinaryBlockOfInt16(true));
        io.WriteBinary(values); io.Write(tail); io.FlushWrite(true);
        // Traced through data: index 0 turns {0,1,1,-2,last} into {1,-2,last,-2,last}, and index 2
        // then gives {1,-2,1,-2,last}.
        Assert.Equal(3, io.ReadLineBinaryBlockOfInt16(data, 0));
        io.Write(junk); io.WriteBinary(values); io.Write(tail); io.FlushWrite(true);
        Assert.Equal(3, io.ReadLineBinaryBlockOfInt16(data, 2, true));
        Assert.Equal(new short[] { 1, -2, 1, -2, last }, data);
        // Nothing is expected to be left unread, so the ReadLine forms consumed each tail.
        Assert.Equal("", Sent(session));
        // Checks the termination-character setting the block reads leave behind: on for the
        // socket, off for GPIB.
        Assert.Equal(resource == Socket, session.TerminationCharacterEnabled);
    }

    [Theory, InlineData(BinaryEncoding.DefiniteLengthBlockData), InlineData(BinaryEncoding.RawLittleEndian), InlineData(BinaryEncoding.RawBigEndian)]
    public void EveryElementTypeRoundTrips(BinaryEncoding encoding)
    {
        // GPIB carries every byte value, so no element here has to avoid 0x0A.
        var io = Open(Gpib);
        io.BinaryEncoding = encoding;
        io.WriteBinaryAndFlush(new byte[] { 1, 0xFF }); Assert.Equal(new byte[] { 1, 0xFF }, io.ReadBinaryBlockOfByte());
        io.WriteBinaryAndFlush(new sbyte[] { -1 }); Assert.Equal(new sbyte[] { -1 }, io.ReadBinaryBlockOfSByte());
        io.WriteBinaryAndFlush(new ushort[] { 0xFFFE }); Assert.Equal(new ushort[] { 0xFFFE }, io.ReadBinaryBlockOfUInt16());
        io.WriteBinaryAndFlush(new int[] { -3, 1 << 20 }); Assert.Equal(new int[] { -3, 1 << 20 }, io.ReadBinaryBlockOfInt32());
        io.WriteBinaryAndFlush(new uint[] { 0xFFFFFFF0 }); Assert.Equal(new uint[] { 0xFFFFFFF0 }, io.ReadBinaryBlockOfUInt32());
        io.WriteBinaryAndFlush(new float[] { 1.5f, -0.25f }); Assert.Equal(new float[] { 1.5f, -0.25f }, io.ReadBinaryBlockOfSingle());
        io.WriteBinaryAndFlush(new double[] { -1e300 }); Assert.Equal(new double[] { -1e300 }, io.ReadBinaryBlockOfDouble());
        var singles = new float[2]; var doubles = new double[1];
        io.WriteBinaryAndFlush(new float[] { 2.5f }); Assert.Equal(1, io.ReadBinaryBlockOfSingle(singles, 1, 1)); Assert.Equal(2.5f, singles[1]);
        io.WriteBinaryAndFlush(new double[] { 0.1 }); Assert.Equal(1, io.ReadBinaryBlockOfDouble(doubles, 0, 1)); Assert.Equal(0.1, doubles[0]);
        // 64-bit elements are refused for block encodings, so only the raw encodings go on to
        // them.
        if (encoding == BinaryEncoding.DefiniteLengthBlockData)
            return;
        io.WriteBinaryAndFlush(new long[] { long.MinValue, 3 }); Assert.Equal(new long[] { long.MinValue, 3 }, io.ReadBinaryBlockOfInt64());
        io.WriteBinaryAndFlush(new ulong[] { ulong.MaxValue }); Assert.Equal(new ulong[] { ulong.MaxValue }, io.ReadLineBinaryBlockOfUInt64());
    }

    [Theory, InlineData(BinaryEncoding.DefiniteLengthBlockData), InlineData(BinaryEncoding.IndefiniteLengthBlockData)]
    public void SixtyFourBitBlocksAreRefusedWithoutReading(BinaryEncoding encoding)
    {
        var io = Open(Gpib);
        io.BinaryEncoding = encoding;
        // "#14" is a definite-length header: one length digit, then a length of 4, covering
        // "abcd".
        io.WriteLine("#14abcd");
        // Both 64-bit block reads must throw before reading, so the whole line is still there for
        // ReadLine.
        Assert.Throws<InvalidOperationException>(() => io.ReadBinaryBlockOfInt64());
        Assert.Throws<InvalidOperationException>(() => io.ReadLineBinaryBlockOfUInt64(new ulong[1], 0));
        Assert.Equal("#14abcd", io.ReadLine());
    }

    [Theory, InlineData(Gpib), InlineData(Socket)]
    public void SeekingWithoutABlockHeaderFails(string resource)
    {
        var io = Open(resource);
        io.WriteLine("no header here");
        // With seek set, text containing no '#' fails with VisaException, and so does a lone '#'
        // with nothing after it.
        Assert.Throws<VisaException>(() => io.ReadBinaryBlockOfByte(true));
        io.Write("#"); io.FlushWrite(true);
        Assert.Throws<VisaException>(() => io.ReadLineBinaryBlockOfSingle(new float[2], 0, true));
    }

    [Fact]
    public void ReadingWithNothingSentTimesOut()
    {
        var io = Open(Gpib);
        // Nothing was written, so both reads hit the I/O timeout; the write and read after them
        // show the object is still usable.
        Assert.Throws<IOTimeoutException>(() => io.ReadChar());
        Assert.Throws<IOTimeoutException>(() => io.ReadLine());
        io.WriteLine("7");
        Assert.Equal(7L, io.ReadLineInt64());
    }

    /// <summary>
    /// Index -1, and index 3 (the array length), are out of range; index 1 with count 3 runs past
    /// the three elements, so count is the parameter named.
    /// </summary>
    [Theory]
    [InlineData(-1, 1, "index")]
    [InlineData(3, 1, "index")]
    [InlineData(1, 3, "count")]
    public void ArrayOverloadsCheckIndexAndCountFirst(long index, long count, string parameter)
    {
        var io = Open(Gpib, out var session);
        io.WriteLine("1,2,3");
        var data = new int[3];
        Assert.Equal(parameter, Assert.Throws<ArgumentOutOfRangeException>(() => io.WriteList(data, index, count)).ParamName);
        Assert.Equal(parameter, Assert.Throws<ArgumentOutOfRangeException>(() => io.WriteBinary(data, index, count)).ParamName);
        Assert.Equal(parameter, Assert.Throws<ArgumentOutOfRangeException>(() => io.WriteLineList(data, index, count)).ParamName);
        Assert.Equal(parameter, Assert.Throws<ArgumentOutOfRangeException>(() => io.ReadListOfInt32(data, index, count)).ParamName);
        Assert.Equal(parameter, Assert.Throws<ArgumentOutOfRangeException>(() => io.ReadBinaryBlockOfInt32(data, index, count, false)).ParamName);
        // ReadLineListOfInt32 takes no count, so only the index cases apply to it.
        if (parameter == "index")
            Assert.Equal(parameter, Assert.Throws<ArgumentOutOfRangeException>(() => io.ReadLineListOfInt32(data, index)).ParamName);
        Assert.Throws<ArgumentNullException>(() => io.ReadLineBinaryBlockOfInt32(null!, 0));
        Assert.Throws<ArgumentNullException>(() => io.ReadString((StringBuilder)null!));
        // Only the line written at the start was sent and nothing was read, so every failing call
        // threw before any I/O.
        Assert.Equal("1,2,3\n|", Sent(session));
    }

    [Theory, InlineData(Gpib), InlineData(Serial)]
    public void SkipAndMatchReads(string resource)
    {
        var io = Open(resource);
        io.WriteLine("abcdef123xyz;k,l");
        // Skip(2) drops "ab" and Skip(0) does nothing; SkipString consumes the matching "cd", and
        // an empty string is a no-op.
        io.Skip(2); io.Skip(0);
        io.SkipString("cd"); io.SkipString("");
        // ReadWhileMatch treats its string as a set of characters, so "fe" matches "ef" and the
        // read stops at '1'.
        Assert.Equal("ef", io.ReadWhileMatch("fe"));
        Assert.Equal("123", io.ReadWhileMatch("0123456789"));
        // The char form consumes the ';' it stops at, since the next read starts at 'k'.
        Assert.Equal("xyz", io.ReadUntilMatch(';'));
        // With false the ',' stays in the stream, so the true form returns an empty string and
        // consumes it.
        Assert.Equal("k", io.ReadUntilMatch(",", false));
        Assert.Equal("", io.ReadUntilMatch(",", true));
        Assert.Equal("l\n", io.ReadUntilEnd());
        io.WriteLine("dropped"); io.WriteLine("kept");
        // SkipUntilEnd drops the rest of the "dropped" message; the string form then stops at 'p',
        // the first character from its set, and '?' never occurs, so the last read runs to the end
        // of the message.
        io.SkipUntilEnd();
        Assert.Equal("ke", io.ReadUntilMatch("pt", false));
        Assert.Equal("pt\n", io.ReadUntilMatch('?'));
        Assert.Throws<ArgumentNullException>(() => io.ReadWhileMatch(null!));
        Assert.Throws<ArgumentNullException>(() => io.ReadUntilMatch(null!, true));
    }

    [Theory, InlineData(Gpib), InlineData(Socket)]
    public void BufferSizesAndDiscard(string resource)
    {
        var io = Open(resource, out var session);
        // Both buffers start at 4096 bytes.
        Assert.Equal((4096, 4096), (io.ReadBufferSize, io.WriteBufferSize));
        io.WriteBufferSize = 4;
        // Ten characters overflow the 4-byte buffer and go out without ending the message;
        // WriteLine then ends its own message.
        io.Write("abcdefghij");
        Assert.Equal("abcdefghij", Sent(session));
        io.WriteLine("abcd");
        Assert.Equal("abcd\n|", Sent(session));
        io.Write("ab");
        // The expected "ab" shows that resizing sent the pending "ab" without ending the message,
        // DiscardBuffers dropped "xyz", and the final flush added nothing.
        io.WriteBufferSize = 8;
        io.Write("xyz"); io.DiscardBuffers(); io.FlushWrite(true);
        Assert.Equal("ab", Sent(session));

        io.ReadBufferSize = 2;
        io.WriteLine("hello"); io.WriteLine("next");
        // With a 2-byte read buffer 'h' is read; after the resize the next character expected is
        // 'n', from the second line.
        Assert.Equal('h', io.ReadChar());
        io.ReadBufferSize = 3;
        Assert.Equal(3, io.ReadBufferSize);
        Assert.Equal('n', io.ReadChar());
        // The 3-byte buffer holds "ex" unread after 'n'; discarding it makes the next reads return
        // 't' and the newline.
        io.DiscardBuffers();
        Assert.Equal('t', io.ReadChar());
        Assert.Equal('\n', io.ReadChar());
    }
}
