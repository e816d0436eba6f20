using System;
using System.Globalization;
using System.Text;

namespace Calvarix.Visa.FormattedIO
{
    /// <summary>
    /// Provides text-based and binary-based formatted I/O functionality for sessions implementing IMessageBasedSession.
    /// </summary>
    public partial class MessageBasedFormattedIO : IMessageBasedFormattedIO
    {
        private const int DefaultReadBufferSize = 4096;
        private const int DefaultWriteBufferSize = 4096;

        /// <summary>
        /// Initializes a new instance of MessageBasedFormattedIO.
        /// </summary>
        /// <param name="session">The session to use.</param>
        public MessageBasedFormattedIO(IMessageBasedSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            this.Session = session;

            HardwareInterfaceType interfaceType = session.HardwareInterfaceType;
            string resourceClass = session.ResourceClass;
            // Serial ports and raw TCP sockets are treated as plain byte streams, and the
            // reader/writer is built in that mode. Any other interface, or a TCP resource whose
            // class is not "SOCKET", is treated as message-based.
            bool isByteStream = interfaceType == HardwareInterfaceType.Serial || (interfaceType == HardwareInterfaceType.Tcp && resourceClass == "SOCKET");
            // Both buffers start at 4096 bytes. ReaderWriter is created once here and is never
            // replaced, so every lock on its SyncRoot guards the same object for the lifetime of
            // this instance.
            ReaderWriter = new MessageBasedReaderWriter(session, isByteStream, DefaultReadBufferSize, DefaultWriteBufferSize);
        }

        private IMessageBasedSession Session
        {
            get;
            set;
        }

        internal MessageBasedReaderWriter ReaderWriter
        {
            get;
            private set;
        }

        /// <summary>
        /// Printf formats for binary data use "%*", so the element count is taken from an argument
        /// rather than written into the format. For example, an int with definite-length block
        /// encoding gives "%*lb".
        /// </summary>
        string GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(Type dataType)
        {
            return GetBinaryFormatStringFromCurrentBinaryEncoding(dataType, "%*");
        }

        /// <summary>
        /// Scanf formats use "%#" only when the caller supplies a count. Without a count they use
        /// plain "%", and the reader takes the length from the block header. For example, a short
        /// with variable length gives "%#hb".
        /// </summary>
        string GetBinaryScanfFormatStringFromCurrentBinaryEncoding(Type dataType, bool variableLength)
        {
            string formatPrefix = variableLength ? "%#" : "%";
            return GetBinaryFormatStringFromCurrentBinaryEncoding(dataType, formatPrefix);
        }

        /// <summary>
        /// Builds the binary conversion from the current BinaryEncoding. Block encodings end in 'b'
        /// (definite) or 'B' (indefinite). Raw encodings end in 'y', and little-endian raw
        /// encodings get the "!ol" byte-order flag.
        /// </summary>
        string GetBinaryFormatStringFromCurrentBinaryEncoding(Type type, string formatPrefix)
        {
            string sizeModifier = GetBinaryFormatStringSizeModifier(type);
            // Block encodings keep the float and double size modifiers 'z' and 'Z', so values
            // travel as floating point inside the block.
            if ((this.BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData) || (this.BinaryEncoding == BinaryEncoding.IndefiniteLengthBlockData))
            {
                // 64-bit integers are rejected for both block encodings. The size modifier "ll" is
                // still computed for them, because raw encodings accept it.
                if (type == typeof(long) || type == typeof(ulong))
                {
                    throw new InvalidOperationException(Resources.BinaryBlockOfLongNotSupported);
                }
                else
                {
                    return formatPrefix + sizeModifier + ((this.BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData) ? 'b' : 'B');
                }
            }
            else if ((this.BinaryEncoding == BinaryEncoding.RawBigEndian) || (this.BinaryEncoding == BinaryEncoding.RawLittleEndian))
            {
                // Raw encodings have no floating-point modifier, so floats and doubles are sent as
                // same-width integers. Doubles use "ll" (64-bit) and floats use "l" (32-bit). The
                // WriteBinary overloads reinterpret the pointer to match.
                if (type == typeof(double))
                {
                    sizeModifier = "ll";
                } 
                else if (type == typeof(float))
                {
                    sizeModifier = "l";
                }
                // For example, a double with RawLittleEndian gives "%*!olly" for printf, and a
                // short with RawBigEndian gives "%*hy".
                return formatPrefix + ((this.BinaryEncoding == BinaryEncoding.RawLittleEndian) ? "!ol" : string.Empty) + sizeModifier + 'y';
            }
            else
            {
                // Reached only for an encoding value outside the four handled ones, such as an
                // undefined cast enum value.
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.UnexpectedBinaryEncodingValue, this.BinaryEncoding));
            }
        }

        /// <summary>
        /// Maps the element type to its width modifier. 8-bit types take no modifier, and any
        /// non-numeric type throws.
        /// </summary>
        static string GetBinaryFormatStringSizeModifier(Type type)
        {
            TypeCode typeCode = Type.GetTypeCode(type);
            switch (typeCode)
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                    return string.Empty;
                case TypeCode.Int16:
                case TypeCode.UInt16:
                    return "h";
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    return "l";
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return "ll";
                case TypeCode.Single:
                    return "z";
                case TypeCode.Double:
                    return "Z";
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.UnexpectedDataType, type.Name));
            }
        }

        /// <summary>
        /// T selects the output type for "%d". With readAndDiscardUntilEnd set, "%*T" then consumes
        /// and drops the rest of the response up to the END indicator, so the next read starts on a
        /// fresh message.
        /// </summary>
        T ReadInteger<T>(bool readAndDiscardUntilEnd)
        {
            T output;
            if (readAndDiscardUntilEnd)
            {
                Scanf("%d%*T", out output);
            }
            else
            {
                Scanf("%d", out output);
            }
            return output;
        }

        /// <summary>
        /// Same pattern as ReadInteger: "%e" parses one double, and the optional "%*T" discards
        /// whatever remains of the message.
        /// </summary>
        double ReadDouble(bool readAndDiscardUntilEnd)
        {
            double output;
            if (readAndDiscardUntilEnd)
            {
                Scanf("%e%*T", out output);
            }
            else
            {
                Scanf("%e", out output);
            }
            return output;
        }

        /// <summary>
        /// typeCode is appended directly after "%,". For example, 'd' gives "%,d%*T": a
        /// comma-separated list followed by a discard to END. The flush parameter is not consulted,
        /// because "%*T" always discards.
        /// </summary>
        TElement[] ReadLineNumericList<TElement>(char typeCode, bool flush)
        {
            lock (ReaderWriter.SyncRoot)
            {
                TElement[] data;
                // No count is passed, so the list length comes from the data itself, up to the end
                // of the line.
                Scanf("%," + typeCode + "%*T", out data);
                return data;
            }
        }

        /// <summary>
        /// The format is built before taking the lock, so an unsupported type or encoding throws
        /// without touching the buffer.
        /// </summary>
        TElement[] ReadBinaryBlock<TElement>(bool seekToBlock, bool flush)
        {
            string format = GetBinaryScanfFormatStringFromCurrentBinaryEncoding(typeof(TElement), false);

            lock (ReaderWriter.SyncRoot)
            {
                // Any exception cached from an earlier read is dropped once here. The later
                // ScanfNoDiscardException calls avoid clearing it again partway through this
                // sequence.
                ReaderWriter.DiscardCachedException();

                if (seekToBlock)
                {
                    // Seeking only makes sense for block encodings, which start with '#'. Raw data
                    // has no header to search for.
                    if (this.BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData || this.BinaryEncoding == BinaryEncoding.IndefiniteLengthBlockData)
                    {
                        SeekToBinaryBlock();
                    }
                }

                TElement[] output = null;
                ScanfNoDiscardException(format, out output);
                // With flush, the trailing bytes after a definite-length block are consumed, such
                // as a terminating newline. Indefinite blocks run to END and have nothing left
                // over.
                if (flush)
                {
                    SkipUntilEndIfDefiniteLengthBlock();
                }

                return output;
            }
        }

        /// <summary>
        /// Discards bytes until '#' is found or the read times out. Any text before the header,
        /// such as an echoed command, is thrown away.
        /// </summary>
        void SeekToBinaryBlock()
        {
            if (this.BinaryEncoding == BinaryEncoding.RawBigEndian || this.BinaryEncoding == BinaryEncoding.RawLittleEndian)
            {
                return;
            }

            lock (ReaderWriter.SyncRoot)
            {
                char digit;
                bool timedOut;

                // find '#'
                do
                {
                    // Reads one byte at a time. timedOut is the only way out if no '#' ever
                    // arrives.
                    digit = ReaderWriter.Read(out timedOut);
                } while (digit != '#' && !timedOut);

                if (timedOut)
                {
                    // A timeout before '#' means the response held no block header. The bytes
                    // already consumed are not restored.
                    throw new VisaException(Resources.BinaryBlockHeaderNotFound);
                }

                // The '#' is pushed back so the block parser that follows sees the complete
                // header, starting with '#'.
                ReaderWriter.UnreadByte();
            }
        }

        /// <summary>
        /// The index must be within the array: 0 &lt;= index &lt;= Length-1. An empty array
        /// therefore throws for index even when count is 0. count may not run past the end. For
        /// example, Length 10 and index 7 allow count up to 3.
        /// </summary>
        static void ValidateArrayParametersForWrite(Array data, long index, long count)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (index < 0 || index > data.LongLength - 1)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (count > data.LongLength - index)
            {
                throw new ArgumentOutOfRangeException("count");
            }
        }

        /// <summary>
        /// Read-side check without a count. Callers that omit count read up to data.LongLength -
        /// index elements. An empty array is rejected here as well.
        /// </summary>
        static void ValidateArrayParametersForRead(Array data, long index)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (index < 0 || index > data.LongLength - 1)
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }

        /// <summary>
        /// Same bounds as the write check: for example, Length 8 and index 5 allow count up to 3.
        /// </summary>
        static void ValidateArrayParametersForRead(Array data, long index, long count)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (index < 0 || index > data.LongLength - 1)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (count > data.LongLength - index)
            {
                throw new ArgumentOutOfRangeException("count");
            }
        }

        /// <summary>
        /// Gets or sets the read buffer size.
        /// </summary>
        public int ReadBufferSize
        {
            get
            {
                // The checked conversion throws OverflowException if the underlying size does not
                // fit in an int.
                return checked((int)ReaderWriter.ReadBufferSize);
            }
            set
            {
                ReaderWriter.ReadBufferSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the write buffer size.
        /// </summary>
        public int WriteBufferSize
        {
            get
            {
                return checked((int)ReaderWriter.WriteBufferSize);
            }
            set
            {
                ReaderWriter.WriteBufferSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the encoding to use for formatting and parsing binary data.
        /// </summary>
        public BinaryEncoding BinaryEncoding
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a type formatter. Can be null (default type formatter will be used instead).
        /// </summary>
        public ITypeFormatter TypeFormatter { get; set; }

#region buffers
        /// <summary>
        /// Discards the read and write buffers.
        /// </summary>
        public void DiscardBuffers()
        {
            // Clears both directions. Unsent output and unread input are both lost.
            ReaderWriter.DiscardBuffers(true, true);
        }

        /// <summary>
        /// Flushes the write buffer.
        /// </summary>
        /// <param name="sendEnd">Indicates whether an END indicator should be transmitted with the last byte in the write buffer.</param>
        public void FlushWrite(bool sendEnd)
        {
            // With sendEnd false, the buffered bytes go out without the END indicator, so the
            // device can still treat later writes as part of the same message.
            ReaderWriter.FlushWrite(sendEnd);
        }
#endregion

#region Writing

        /// <summary>
        /// Writes a character to the buffer.
        /// </summary>
        /// <param name="data">The character to write.</param>
        public void Write(char data)
        {
            // Routed through the string overload so a single char gets the same ASCII conversion.
            Write(data.ToString());
        }

        /// <summary>
        /// Writes a string to the buffer.
        /// </summary>
        /// <param name="data">The string to write.</param>
        public void Write(string data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            
            // Encoding.ASCII replaces any character outside 0-127 with '?', so non-ASCII text is
            // not sent as typed. The second argument false leaves the data buffered without
            // sending END.
            ReaderWriter.Write(System.Text.Encoding.ASCII.GetBytes(data), false);
        }

        /// <summary>
        /// Writes a 64-bit signed integer to the buffer.
        /// </summary>
        /// <param name="data">The 64-bit signed integer to write.</param>
        public void Write(long data)
        {
            // "@1" selects the integer number format for the value.
            Printf("%@1d", data);
        }

        /// <summary>
        /// Writes a 64-bit unsigned integer to the buffer.
        /// </summary>
        /// <param name="data">The 64-bit unsigned integer to write.</param>
        public void Write(ulong data)
        {
            // Unsigned counterpart of the "%@1d" format used for long.
            Printf("%@1u", data);
        }

        /// <summary>
        /// Writes a double-precision floating point number to the buffer.
        /// </summary>
        /// <param name="data">The double-precision floating point number to write.</param>
        public void Write(double data)
        {
            // "@2" selects the floating-point number format.
            Printf("%@2f", data);
        }

        /// <summary>
        /// Writes an empty line to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        public void WriteLine()
        {
            // Writing '\n' with the flag set is what flushes the buffer and asserts END. Every
            // WriteLine variant finishes through this call.
            ReaderWriter.Write((byte)'\n', true);
        }

        /// <summary>
        /// Writes a character to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The character to write.</param>
        public void WriteLine(char data)
        {
            // The lock keeps the payload and its terminating newline together, so another thread
            // cannot slip a write between them.
            lock (ReaderWriter.SyncRoot)
            {
                Write(data);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a string to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The string to write.</param>
        public void WriteLine(string data)
        {
            // Checked before locking so a null argument throws before anything is buffered.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            lock (ReaderWriter.SyncRoot)
            {
                Write(data);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a 64-bit signed integer to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The 64-bit signed integer to write.</param>
        public void WriteLine(long data)
        {
            lock (ReaderWriter.SyncRoot)
            {
                Write(data);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a 64-bit unsigned integer to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The 64-bit unsigned integer to write.</param>
        public void WriteLine(ulong data)
        {
            lock (ReaderWriter.SyncRoot)
            {
                Write(data);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a double-precision floating point number to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The double-precision floating point number to write.</param>
        public void WriteLine(double data)
        {
            lock (ReaderWriter.SyncRoot)
            {
                Write(data);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes an array of unsigned 8-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 8-bit integers to write.</param>
        public void WriteList(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 8-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 8-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteList(byte[] data, long index, long count)
        {
            // Validation comes before the zero-count shortcut, so a bad index still throws even
            // when count is 0.
            ValidateArrayParametersForWrite(data, index, count);
            // Nothing is written for count 0, not even a separator.
            if (count == 0)
            {
                return;
            }

            // The array is pinned for the duration of the native-style formatting call. pData +
            // index offsets by elements, not bytes.
            fixed (byte* pData = data)
            {
                // "%@1,*u" writes count values as a comma-separated list; '*' takes the length
                // from the count argument.
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*u", pData + index, count);
            }
        }

        /// <summary>
        /// Writes an array of signed 8-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 8-bit integers to write.</param>
        public void WriteList(sbyte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 8-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 8-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteList(sbyte[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            fixed (sbyte* pData = data)
            {
                // Signed 8-bit values use the plain 'd' conversion with no size modifier.
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*d", pData + index, count);
            }
        }

        /// <summary>
        /// Writes an array of signed 16-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 16-bit integers to write.</param>
        public void WriteList(short[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 16-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 16-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteList(short[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            fixed (short* pData = data)
            {
                // 'h' marks 16-bit elements, so the writer steps 2 bytes per value.
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*hd", pData + index, count);
            }
        }

        /// <summary>
        /// Writes an array of unsigned 16-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 16-bit integers to write.</param>
        public void WriteList(ushort[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 16-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 16-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteList(ushort[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            fixed (ushort* pData = data)
            {
                // 'h' marks 16-bit elements read as unsigned.
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*hu", pData + index, count);
            }
        }
        
        /// <summary>
        /// Writes an array of signed 32-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 32-bit integers to write.</param>
        public void WriteList(int[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 32-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 32-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteList(int[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            fixed (int* pData = data)
            {
                // 'l' marks 32-bit elements.
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*ld", pData + index, count);
            }
        }
        
        /// <summary>
        /// Writes an array of unsigned 32-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 32-bit integers to write.</param>
        public void WriteList(uint[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 32-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 32-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteList(uint[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            fixed (uint* pData = data)
            {
                // 'l' marks 32-bit elements read as unsigned.
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*lu", pData + index, count);
            }
        }
        
        /// <summary>
        /// Writes an array of signed 64-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 64-bit integers to write.</param>
        public void WriteList(long[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 64-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 64-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteList(long[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            fixed (long* pData = data)
            {
                // "ll" marks 64-bit elements.
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*lld", pData + index, count);
            }
        }
        
        /// <summary>
        /// Writes an array of unsigned 64-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 64-bit integers to write.</param>
        public void WriteList(ulong[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 64-bit integers to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 64-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteList(ulong[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            fixed (ulong* pData = data)
            {
                // "ll" marks 64-bit elements read as unsigned.
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*llu", pData + index, count);
            }
        }
        
        /// <summary>
        /// Writes an array of single-precision floating point numbers to the buffer.
        /// </summary>
        /// <param name="data">The array of single-precision floating point numbers.</param>
        public void WriteList(float[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes the subarray of single-precision floating point numbers to the buffer.
        /// </summary>
        /// <param name="data">The array of single-precision floating point numbers.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteList(float[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            fixed (float* pData = data)
            {
                // "@2" writes each float in the floating-point number format. The writer treats
                // the pointer as float-sized elements.
                FormattedWriter.PrintfArray(ReaderWriter, "%@2,*f", pData + index, count);
            }
        }
        
        /// <summary>
        /// Writes an array of double-precision floating point numbers to the buffer.
        /// </summary>
        /// <param name="data">The array of double-precision floating point numbers.</param>
        public void WriteList(double[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of double-precision floating point numbers to the buffer.
        /// </summary>
        /// <param name="data">The array of double-precision floating point numbers.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteList(double[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            fixed (double* pData = data)
            {
                // Same format as the float list, applied here to doubles.
                FormattedWriter.PrintfArray(ReaderWriter, "%@2,*f", pData + index, count);
            }
        }

        /// <summary>
        /// Writes an array of unsigned 8-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 8-bit integers to write.</param>
        public void WriteLineList(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteLineList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 8-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 8-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteLineList(byte[] data, long index, long count)
        {
            // Validation happens inside WriteList. If it throws, WriteLine is skipped and nothing
            // is flushed.
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes an array of signed 8-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 8-bit integers to write.</param>
        public void WriteLineList(sbyte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteLineList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 8-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 8-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteLineList(sbyte[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes an array of signed 16-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 16-bit integers to write.</param>
        public void WriteLineList(short[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteLineList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 16-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 16-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteLineList(short[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes an array of unsigned 16-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 16-bit integers to write.</param>
        public void WriteLineList(ushort[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteLineList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 16-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 16-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteLineList(ushort[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }
        
        /// <summary>
        /// Writes an array of signed 32-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 32-bit integers to write.</param>
        public void WriteLineList(int[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteLineList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 32-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 32-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteLineList(int[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }
        
        /// <summary>
        /// Writes an array of unsigned 32-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 32-bit integers to write.</param>
        public void WriteLineList(uint[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteLineList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 32-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 32-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteLineList(uint[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }
        
        /// <summary>
        /// Writes an array of signed 64-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 64-bit integers to write.</param>
        public void WriteLineList(long[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteLineList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 64-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 64-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteLineList(long[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }
        
        /// <summary>
        /// Writes an array of unsigned 64-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 64-bit integers to write.</param>
        public void WriteLineList(ulong[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteLineList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 64-bit integers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 64-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteLineList(ulong[] data, long index, long count)
        {
            // Validates before taking the lock; WriteList validates again inside it.
            ValidateArrayParametersForWrite(data, index, count);
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }
        
        /// <summary>
        /// Writes an array of single-precision floating point numbers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of single-precision floating point numbers.</param>
        public void WriteLineList(float[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteLineList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes the subarray of single-precision floating point numbers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of single-precision floating point numbers.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteLineList(float[] data, long index, long count)
        {
            // Validation is done up front so bad arguments throw before the lock is taken.
            ValidateArrayParametersForWrite(data, index, count);
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes an array of double-precision floating point numbers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of double-precision floating point numbers.</param>
        public void WriteLineList(double[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteLineList(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of double-precision floating point numbers to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of double-precision floating point numbers.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteLineList(double[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes an array of unsigned 8-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 8-bit integers to write.</param>
        public void WriteBinary(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinary(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 8-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 8-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteBinary(byte[] data, long index, long count)
        {
            // Validation precedes format selection, so an argument error is reported before an
            // encoding error.
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            // The binary format depends on BinaryEncoding at the time of the call. Changing the
            // encoding between calls changes the wire format.
            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(byte));

            fixed (byte* pData = data)
            {
                // For block encodings the writer emits a block header covering count elements. Raw
                // encodings emit only the element bytes.
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }

        /// <summary>
        /// Writes an array of signed 8-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 8-bit integers to write.</param>
        public void WriteBinary(sbyte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinary(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 8-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 8-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteBinary(sbyte[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(sbyte));

            fixed (sbyte* pData = data)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }

        /// <summary>
        /// Writes an array of signed 16-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 16-bit integers to write.</param>
        public void WriteBinary(short[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinary(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 16-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 16-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteBinary(short[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(short));

            fixed (short* pData = data)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }

        /// <summary>
        /// Writes an array of unsigned 16-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 16-bit integers to write.</param>
        public void WriteBinary(ushort[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinary(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 16-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 16-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteBinary(ushort[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(ushort));

            fixed (ushort* pData = data)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }
        
        /// <summary>
        /// Writes an array of signed 32-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 32-bit integers to write.</param>
        public void WriteBinary(int[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinary(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 32-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 32-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteBinary(int[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(int));

            fixed (int* pData = data)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }
        
        /// <summary>
        /// Writes an array of unsigned 32-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 32-bit integers to write.</param>
        public void WriteBinary(uint[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinary(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 32-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 32-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteBinary(uint[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(uint));

            fixed (uint* pData = data)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }
        
        /// <summary>
        /// Writes an array of signed 64-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 64-bit integers to write.</param>
        public void WriteBinary(long[] data)
        {
            // The encoding check comes before the null check, so with a block encoding even a null
            // array raises InvalidOperationException.
            if (this.BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData || this.BinaryEncoding == BinaryEncoding.IndefiniteLengthBlockData)
            {
                throw new InvalidOperationException(Resources.BinaryBlockOfLongNotSupported);
            }

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinary(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 64-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of signed 64-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteBinary(long[] data, long index, long count)
        {
            // Repeated here because callers can reach this overload directly. It throws before
            // validation for both block encodings.
            if (this.BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData || this.BinaryEncoding == BinaryEncoding.IndefiniteLengthBlockData)
            {
                throw new InvalidOperationException(Resources.BinaryBlockOfLongNotSupported);
            }

            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(long));

            fixed (long* pData = data)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }
        
        /// <summary>
        /// Writes an array of unsigned 64-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 64-bit integers to write.</param>
        public void WriteBinary(ulong[] data)
        {
            // Same ordering as the long overload: an encoding error wins over a null argument.
            if (this.BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData || this.BinaryEncoding == BinaryEncoding.IndefiniteLengthBlockData)
            {
                throw new InvalidOperationException(Resources.BinaryBlockOfLongNotSupported);
            }

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinary(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 64-bit integers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of unsigned 64-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteBinary(ulong[] data, long index, long count)
        {
            // Block encodings cannot carry 64-bit integers, so this throws before any argument
            // checks.
            if (this.BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData || this.BinaryEncoding == BinaryEncoding.IndefiniteLengthBlockData)
            {
                throw new InvalidOperationException(Resources.BinaryBlockOfLongNotSupported);
            }

            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(ulong));

            fixed (ulong* pData = data)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }
        
        /// <summary>
        /// Writes an array of signed or unsigned single-precision floating point numbers as a binary block to the buffer.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Throws when the current binary encoding is set to BinaryEncoding.DefiniteLengthBlockData or BinaryEncoding.IndefiniteLengthBlockData.
        /// </exception>
        /// <param name="data">The array of single-precision floating point numbers.</param>
        public void WriteBinary(float[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinary(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of single-precision floating point numbers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of single-precision floating point numbers.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteBinary(float[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(float));

            fixed (float* pData = data)
            {
                // Raw encodings reuse the integer conversion "l", so the float bits are
                // reinterpreted, not converted. For example, 1.0f is sent as the 32-bit pattern of
                // its IEEE 754 value.
                if (this.BinaryEncoding == BinaryEncoding.RawBigEndian || this.BinaryEncoding == BinaryEncoding.RawLittleEndian)
                {
                    // The cast is applied after the element offset, so index is counted in floats.
                    FormattedWriter.PrintfArray(ReaderWriter, format, (uint*)(pData + index), count);
                }
                else
                {
                    // Block encodings carry floats natively through the 'z' modifier.
                    FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
                }
            }
        }

        /// <summary>
        /// Writes an array of signed or unsigned double-precision floating point numbers as a binary block to the buffer.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Throws when the current binary encoding is set to BinaryEncoding.DefiniteLengthBlockData or BinaryEncoding.IndefiniteLengthBlockData.
        /// </exception>
        /// <param name="data">The array of double-precision floating point numbers.</param>
        public void WriteBinary(double[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinary(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of double-precision floating point numbers as a binary block to the buffer.
        /// </summary>
        /// <param name="data">The array of double-precision floating point numbers.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public unsafe void WriteBinary(double[] data, long index, long count)
        {
            ValidateArrayParametersForWrite(data, index, count);
            if (count == 0)
            {
                return;
            }

            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(double));

            fixed (double* pData = data)
            {
                // Raw doubles go out as 64-bit integers matching the "ll" modifier chosen for
                // them. The bit pattern is kept unchanged.
                if (this.BinaryEncoding == BinaryEncoding.RawBigEndian || this.BinaryEncoding == BinaryEncoding.RawLittleEndian)
                {
                    // The offset is applied in doubles before the cast to ulong*.
                    FormattedWriter.PrintfArray(ReaderWriter, format, (ulong*)(pData + index), count);
                }
                else
                {
                    FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
                }
            }
        }

        /// <summary>
        /// Writes an array of unsigned 8-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 8-bit integers to write.</param>
        public void WriteBinaryAndFlush(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinaryAndFlush(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 8-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 8-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteBinaryAndFlush(byte[] data, long index, long count)
        {
            // The lock keeps the block and the END-flushing call as one unit, so no other writer
            // lands between them.
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                // FlushWrite(true) sends whatever is buffered and asserts END on the last byte,
                // ending the message after the block.
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes an array of signed 8-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 8-bit integers to write.</param>
        public void WriteBinaryAndFlush(sbyte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinaryAndFlush(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 8-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 8-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteBinaryAndFlush(sbyte[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes an array of signed 16-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 16-bit integers to write.</param>
        public void WriteBinaryAndFlush(short[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinaryAndFlush(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 16-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 16-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteBinaryAndFlush(short[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes an array of unsigned 16-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 16-bit integers to write.</param>
        public void WriteBinaryAndFlush(ushort[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinaryAndFlush(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 16-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 16-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteBinaryAndFlush(ushort[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }
        
        /// <summary>
        /// Writes an array of signed 32-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 32-bit integers to write.</param>
        public void WriteBinaryAndFlush(int[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinaryAndFlush(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 32-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 32-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteBinaryAndFlush(int[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }
        
        /// <summary>
        /// Writes an array of unsigned 32-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 32-bit integers to write.</param>
        public void WriteBinaryAndFlush(uint[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinaryAndFlush(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 32-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 32-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteBinaryAndFlush(uint[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }
        
        /// <summary>
        /// Writes an array of signed 64-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 64-bit integers to write.</param>
        public void WriteBinaryAndFlush(long[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinaryAndFlush(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of signed 64-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of signed 64-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteBinaryAndFlush(long[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }
        
        /// <summary>
        /// Writes an array of unsigned 64-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 64-bit integers to write.</param>
        public void WriteBinaryAndFlush(ulong[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinaryAndFlush(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of unsigned 64-bit integers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of unsigned 64-bit integers to write.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteBinaryAndFlush(ulong[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }
        
        /// <summary>
        /// Writes an array of signed or unsigned single-precision floating point numbers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Throws when the current binary encoding is set to BinaryEncoding.DefiniteLengthBlockData or BinaryEncoding.IndefiniteLengthBlockData.
        /// </exception>
        /// <param name="data">The array of single-precision floating point numbers.</param>
        public void WriteBinaryAndFlush(float[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinaryAndFlush(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of single-precision floating point numbers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of single-precision floating point numbers.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteBinaryAndFlush(float[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes an array of signed or unsigned double-precision floating point numbers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Throws when the current binary encoding is set to BinaryEncoding.DefiniteLengthBlockData or BinaryEncoding.IndefiniteLengthBlockData.
        /// </exception>
        /// <param name="data">The array of double-precision floating point numbers.</param>
        public void WriteBinaryAndFlush(double[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            WriteBinaryAndFlush(data, 0, data.LongLength);
        }

        /// <summary>
        /// Writes a subarray of double-precision floating point numbers as a binary block to the buffer. Then, flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="data">The array of double-precision floating point numbers.</param>
        /// <param name="index">The start position to write in the destination string. If start is equal to 0, writing will start at the beginning of the string.</param>
        /// <param name="count">The number of elements to write from the source array. If count is equal to -1, writing will continue until the last element of the array.</param>
        public void WriteBinaryAndFlush(double[] data, long index, long count)
        {
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

#endregion

#region Reading

        /// <summary>
        /// Reads a character from the buffer.
        /// </summary>
        /// <returns>The character which was read.</returns>
        public char ReadChar()
        {
            lock (ReaderWriter.SyncRoot)
            {
                // Clears any cached read failure, so this read reports only its own errors.
                ReaderWriter.DiscardCachedException();

                bool timedOut;
                // The timeout flag is not examined. On a timeout, the character returned is
                // whatever Read produced.
                char digit = ReaderWriter.Read(out timedOut);
                return digit;
            }
        }

        /// <summary>
        /// Reads a string from the buffer.
        /// </summary>
        /// <returns>The string which was read.</returns>
        public string ReadString()
        {
            string output;
            // "%s" reads one whitespace-delimited token, not a whole line.
            Scanf("%s", out output);
            return output;
        }

        /// <summary>
        /// Reads up to a specified number of characters from the read buffer.
        /// </summary>
        /// <returns>The string which was read.</returns>
        /// <param name="count">The maximum number of characters to read into the read buffer.</param>
        public string ReadString(int count)
        {
            string output;
            // "%#s" takes its maximum length from the inputs array. For example, count 5 reads at
            // most 5 characters.
            Scanf("%#s", new long[] { count }, out output);
            return output;
        }

        /// <summary>
        /// Reads a string from the buffer.
        /// </summary>
        /// <returns>The number of characters read.</returns>
        /// <param name="data">A StringBuilder object to write the string which was read into.</param>
        public int ReadString(StringBuilder data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Appends to the caller's builder without clearing it first.
            string buffer = ReadString();
            data.Append(buffer);
            // The count covers only the newly appended characters, not the builder's total length.
            return buffer.Length;
        }

        /// <summary>
        /// Reads up to a specified number of characters from the buffer.
        /// </summary>
        /// <returns>The number of characters read.</returns>
        /// <param name="data">A StringBuilder object to write the string which was read into.</param>
        /// <param name="count">The maximum number of characters to read.</param>
        public int ReadString(StringBuilder data, int count)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            string buffer;
            // Same bounded "%#s" read as ReadString(int), with the result appended to the builder.
            Scanf("%#s", new long[] { count }, out buffer);
            data.Append(buffer);
            return buffer.Length;
        }

        /// <summary>
        /// Reads a 64-bit signed integer from the buffer;
        /// </summary>
        /// <returns>The 64-bit signed integer which was read.</returns>
        public long ReadInt64()
        {
            return ReadInteger<long>(false);
        }

        /// <summary>
        /// Reads a 64-bit unsigned integer from the buffer;
        /// </summary>
        /// <returns>The 64-bit unsigned integer which was read.</returns>
        public ulong ReadUInt64()
        {
            return ReadInteger<ulong>(false);
        }

        /// <summary>
        /// Reads a double-precision floating point number from the buffer;
        /// </summary>
        /// <returns>The double-precision floating point number which was read.</returns>
        public double ReadDouble()
        {
            return ReadDouble(false);
        }

        /// <summary>
        /// Reads a line from the buffer.
        /// </summary>
        /// <returns>The string which was read.</returns>
        public string ReadLine()
        {
            string output;
            // "%T" reads up to the END indicator.
            Scanf("%T", out output);
            return output;
        }

        /// <summary>
        /// Reads a line from the buffer.
        /// </summary>
        /// <returns>The number of characters read.</returns>
        /// <param name="data">A StringBuilder object to write the string which was read into.</param>
        public int ReadLine(StringBuilder data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            string buffer = ReadLine();
            data.Append(buffer);
            return buffer.Length;
        }

        /// <summary>
        /// Reads a character from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The character which was read.</returns>
        public char ReadLineChar()
        {
            char output;
            // Reads one character, then "%*T" throws away the rest of the message.
            Scanf("%c%*T", out output);
            return output;
        }

        /// <summary>
        /// Reads a 64-bit signed integer from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The 64-bit signed integer which was read.</returns>
        public long ReadLineInt64()
        {
            return ReadInteger<long>(true);
        }

        /// <summary>
        /// Reads a 64-bit unsigned integer from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The 64-bit unsigned integer which was read.</returns>
        public ulong ReadLineUInt64()
        {
            return ReadInteger<ulong>(true);
        }

        /// <summary>
        /// Reads a double-precision floating point number from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The double-precision floating point number which was read.</returns>
        public double ReadLineDouble()
        {
            return ReadDouble(true);
        }

        /// <summary>
        /// Reads an array of unsigned 8-bit integers from the buffer.
        /// </summary>
        /// <param name="count">The number of elements to read.</param>
        /// <returns>The array of unsigned 8-bit integers which was read.</returns>
        public byte[] ReadListOfByte(long count)
        {
            byte[] data;
            // "%,#d" reads a comma-separated list whose length comes from the count in inputs. For
            // example, count 3 reads "1,2,3".
            Scanf("%,#d", new long[] { count }, out data);
            return data;
        }

        /// <summary>
        /// Reads an array of unsigned 8-bit integers from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 8-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadListOfByte(byte[] data, long index, long count)
        {
            // Checks that index and count fit the array before anything is read.
            ValidateArrayParametersForRead(data, index, count);
            fixed (byte* pData = data)
            {
                // Returns how many elements were actually parsed, which can be fewer than count if
                // the data runs out.
                long retVal = ScanfArray("%,#d", pData + index, count);
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of signed 8-bit integers from the buffer.
        /// </summary>
        /// <param name="count">The number of elements to read.</param>
        /// <returns>The array of signed 8-bit integers which was read.</returns>
        public sbyte[] ReadListOfSByte(long count)
        {
            sbyte[] data;
            Scanf("%,#d", new long[] { count }, out data);
            return data;
        }

        /// <summary>
        /// Reads an array of signed 8-bit integers from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 8-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadListOfSByte(sbyte[] data, long index, long count)
        {
            ValidateArrayParametersForRead(data, index, count);
            fixed (sbyte* pData = data)
            {
                long retVal = ScanfArray("%,#d", pData + index, count);
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of signed 16-bit integers from the buffer.
        /// </summary>
        /// <param name="count">The number of elements to read.</param>
        /// <returns>The array of signed 16-bit integers which was read.</returns>
        public short[] ReadListOfInt16(long count)
        {
            short[] data;
            Scanf("%,#d", new long[] { count }, out data);
            return data;
        }

        /// <summary>
        /// Reads an array of signed 16-bit integers from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 16-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadListOfInt16(short[] data, long index, long count)
        {
            ValidateArrayParametersForRead(data, index, count);
            fixed (short* pData = data)
            {
                long retVal = ScanfArray("%,#d", pData + index, count);
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of unsigned 16-bit integers from the buffer.
        /// </summary>
        /// <param name="count">The number of elements to read.</param>
        /// <returns>The array of unsigned 16-bit integers which was read.</returns>
        public ushort[] ReadListOfUInt16(long count)
        {
            ushort[] data;
            Scanf("%,#d", new long[] { count }, out data);
            return data;
        }

        /// <summary>
        /// Reads an array of unsigned 16-bit integers from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 16-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadListOfUInt16(ushort[] data, long index, long count)
        {
            ValidateArrayParametersForRead(data, index, count);
            fixed (ushort* pData = data)
            {
                long retVal = ScanfArray("%,#d", pData + index, count);
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of signed 32-bit integers from the buffer.
        /// </summary>
        /// <param name="count">The number of elements to read.</param>
        /// <returns>The array of signed 32-bit integers which was read.</returns>
        public int[] ReadListOfInt32(long count)
        {
            int[] data;
            Scanf("%,#d", new long[] { count }, out data);
            return data;
        }

        /// <summary>
        /// Reads an array of signed 32-bit integers from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 32-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadListOfInt32(int[] data, long index, long count)
        {
            ValidateArrayParametersForRead(data, index, count);
            fixed (int* pData = data)
            {
                long retVal = ScanfArray("%,#d", pData + index, count);
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of unsigned 32-bit integers from the buffer.
        /// </summary>
        /// <param name="count">The number of elements to read.</param>
        /// <returns>The array of unsigned 32-bit integers which was read.</returns>
        public uint[] ReadListOfUInt32(long count)
        {
            uint[] data;
            Scanf("%,#d", new long[] { count }, out data);
            return data;
        }

        /// <summary>
        /// Reads an array of unsigned 32-bit integers from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 32-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadListOfUInt32(uint[] data, long index, long count)
        {
            ValidateArrayParametersForRead(data, index, count);
            fixed (uint* pData = data)
            {
                long retVal = ScanfArray("%,#d", pData + index, count);
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of signed 64-bit integers from the buffer.
        /// </summary>
        /// <param name="count">The number of elements to read.</param>
        /// <returns>The array of signed 64-bit integers which was read.</returns>
        public long[] ReadListOfInt64(long count)
        {
            long[] data;
            Scanf("%,#d", new long[] { count }, out data);
            return data;
        }

        /// <summary>
        /// Reads an array of signed 64-bit integers from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 64-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadListOfInt64(long[] data, long index, long count)
        {
            ValidateArrayParametersForRead(data, index, count);
            fixed (long* pData = data)
            {
                long retVal = ScanfArray("%,#d", pData + index, count);
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of unsigned 64-bit integers from the buffer.
        /// </summary>
        /// <param name="count">The number of elements to read.</param>
        /// <returns>The array of unsigned 64-bit integers which was read.</returns>
        public ulong[] ReadListOfUInt64(long count)
        {
            ulong[] data;
            Scanf("%,#d", new long[] { count }, out data);
            return data;
        }

        /// <summary>
        /// Reads an array of unsigned 64-bit integers from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 64-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadListOfUInt64(ulong[] data, long index, long count)
        {
            ValidateArrayParametersForRead(data, index, count);
            fixed (ulong* pData = data)
            {
                long retVal = ScanfArray("%,#d", pData + index, count);
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of signed or unsigned single-precision floating point numbers from the buffer.
        /// </summary>
        /// <param name="count">The number of elements to read.</param>
        /// <returns>The array of single-precision floating point numbers.</returns>
        public float[] ReadListOfSingle(long count)
        {
            float[] data;
            // 'g' accepts floating-point text in any notation. The count comes from inputs as with
            // the integer lists.
            Scanf("%,#g", new long[] { count }, out data);
            return data;
        }

        /// <summary>
        /// Reads an array of signed or unsigned single-precision floating point numbers from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the signed or unsigned single-precision floating point numbers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadListOfSingle(float[] data, long index, long count)
        {
            ValidateArrayParametersForRead(data, index, count);
            fixed (float* pData = data)
            {
                long retVal = ScanfArray("%,#g", pData + index, count);
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of signed or unsigned double-precision floating point numbers from the buffer.
        /// </summary>
        /// <param name="count">The number of elements to read.</param>
        /// <returns>The array of double-precision floating point numbers.</returns>
        public double[] ReadListOfDouble(long count)
        {
            double[] data;
            Scanf("%,#g", new long[] { count }, out data);
            return data;
        }

        /// <summary>
        /// Reads an array of signed or unsigned double-precision floating point numbers from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the signed or unsigned double-precision floating point numbers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadListOfDouble(double[] data, long index, long count)
        {
            ValidateArrayParametersForRead(data, index, count);
            fixed (double* pData = data)
            {
                long retVal = ScanfArray("%,#g", pData + index, count);
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of unsigned 8-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of unsigned 8-bit integers which was read.</returns>
        public byte[] ReadLineListOfByte()
        {
            // 'u' parses unsigned bytes. The flag passed has no effect, because the helper always
            // discards to END.
            return ReadLineNumericList<byte>('u', true);
        }

        /// <summary>
        /// Reads an array of unsigned 8-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 8-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadLineListOfByte(byte[] data, long index)
        {
            // Reads at most data.LongLength - index elements, enough to fill the array from index
            // onward.
            ValidateArrayParametersForRead(data, index);
            fixed (byte* pData = data)
            {
                lock (ReaderWriter.SyncRoot)
                {
                    // The array's remaining space is the maximum count.
                    long retVal = ScanfArray("%,#u", pData + index, data.LongLength - index);
                    // Only buffered input that is still unread is drained. If the list reached the
                    // end of the buffer, there is nothing to discard.
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        // Consumes the rest of the current line so the next read starts on a fresh
                        // message.
                        ReadLine();
                    }
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Reads an array of signed 8-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of signed 8-bit integers which was read.</returns>
        public sbyte[] ReadLineListOfSByte()
        {
            return ReadLineNumericList<sbyte>('d', true);
        }

        /// <summary>
        /// Reads an array of signed 8-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 8-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadLineListOfSByte(sbyte[] data, long index)
        {
            ValidateArrayParametersForRead(data, index);
            fixed (sbyte* pData = data)
            {
                lock (ReaderWriter.SyncRoot)
                {
                    long retVal = ScanfArray("%,#d", pData + index, data.LongLength - index);
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        ReadLine();
                    }
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Reads an array of signed 16-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of signed 16-bit integers which was read.</returns>
        public short[] ReadLineListOfInt16()
        {
            return ReadLineNumericList<short>('d', true);
        }

        /// <summary>
        /// Reads an array of signed 16-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 16-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadLineListOfInt16(short[] data, long index)
        {
            ValidateArrayParametersForRead(data, index);
            fixed (short* pData = data)
            {
                lock (ReaderWriter.SyncRoot)
                {
                    long retVal = ScanfArray("%,#d", pData + index, data.LongLength - index);
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        ReadLine();
                    }
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Reads an array of unsigned 16-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of unsigned 16-bit integers which was read.</returns>
        public ushort[] ReadLineListOfUInt16()
        {
            return ReadLineNumericList<ushort>('d', true);
        }

        /// <summary>
        /// Reads an array of unsigned 16-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 16-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadLineListOfUInt16(ushort[] data, long index)
        {
            ValidateArrayParametersForRead(data, index);
            fixed (ushort* pData = data)
            {
                lock (ReaderWriter.SyncRoot)
                {
                    long retVal = ScanfArray("%,#u", pData + index, data.LongLength - index);
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        ReadLine();
                    }
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Reads an array of signed 32-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of signed 32-bit integers which was read.</returns>
        public int[] ReadLineListOfInt32()
        {
            return ReadLineNumericList<int>('d', true);
        }

        /// <summary>
        /// Reads an array of signed 32-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 32-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadLineListOfInt32(int[] data, long index)
        {
            ValidateArrayParametersForRead(data, index);
            fixed (int* pData = data)
            {
                lock (ReaderWriter.SyncRoot)
                {
                    long retVal = ScanfArray("%,#d", pData + index, data.LongLength - index);
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        ReadLine();
                    }
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Reads an array of unsigned 32-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of unsigned 32-bit integers which was read.</returns>
        public uint[] ReadLineListOfUInt32()
        {
            return ReadLineNumericList<uint>('d', true);
        }

        /// <summary>
        /// Reads an array of unsigned 32-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 32-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadLineListOfUInt32(uint[] data, long index)
        {
            ValidateArrayParametersForRead(data, index);
            fixed (uint* pData = data)
            {
                lock (ReaderWriter.SyncRoot)
                {
                    long retVal = ScanfArray("%,#u", pData + index, data.LongLength - index);
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        ReadLine();
                    }
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Reads an array of signed 64-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of signed 64-bit integers which was read.</returns>
        public long[] ReadLineListOfInt64()
        {
            return ReadLineNumericList<long>('d', true);
        }

        /// <summary>
        /// Reads an array of signed 64-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 64-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadLineListOfInt64(long[] data, long index)
        {
            ValidateArrayParametersForRead(data, index);
            fixed (long* pData = data)
            {
                lock (ReaderWriter.SyncRoot)
                {
                    long retVal = ScanfArray("%,#d", pData + index, data.LongLength - index);
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        ReadLine();
                    }
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Reads an array of unsigned 64-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of unsigned 64-bit integers which was read.</returns>
        public ulong[] ReadLineListOfUInt64()
        {
            return ReadLineNumericList<ulong>('d', true);
        }

        /// <summary>
        /// Reads an array of unsigned 64-bit integers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 64-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadLineListOfUInt64(ulong[] data, long index)
        {
            ValidateArrayParametersForRead(data, index);
            fixed (ulong* pData = data)
            {
                lock (ReaderWriter.SyncRoot)
                {
                    long retVal = ScanfArray("%,#u", pData + index, data.LongLength - index);
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        ReadLine();
                    }
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Reads an array of signed or unsigned single-precision floating point numbers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of signed or unsigned single-precision floating point numbers.</returns>
        public float[] ReadLineListOfSingle()
        {
            return ReadLineNumericList<float>('g', true);
        }

        /// <summary>
        /// Reads an array of signed or unsigned single-precision floating point numbers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed or unsigned single-precision floating point numbers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadLineListOfSingle(float[] data, long index)
        {
            ValidateArrayParametersForRead(data, index);
            fixed (float* pData = data)
            {
                lock (ReaderWriter.SyncRoot)
                {
                    long retVal = ScanfArray("%,#g", pData + index, data.LongLength - index);
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        ReadLine();
                    }
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Reads an array of double-precision floating point numbers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of double-precision floating point numbers.</returns>
        public double[] ReadLineListOfDouble()
        {
            return ReadLineNumericList<double>('g', true);
        }

        /// <summary>
        /// Reads an array of double-precision floating point numbers from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the double-precision floating point numbers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public unsafe long ReadLineListOfDouble(double[] data, long index)
        {
            ValidateArrayParametersForRead(data, index);
            fixed (double* pData = data)
            {
                lock (ReaderWriter.SyncRoot)
                {
                    long retVal = ScanfArray("%,#g", pData + index, data.LongLength - index);
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        ReadLine();
                    }
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Reads an array of unsigned 8-bit integers as a binary block from the buffer.
        /// </summary>
        /// <returns>The array of unsigned 8-bit integers which was read.</returns>
        public byte[] ReadBinaryBlockOfByte()
        {
            // Defaults to not seeking, so the data must start exactly at the block header or raw
            // data.
            return ReadBinaryBlockOfByte(false);
        }

        /// <summary>
        /// Reads an array of unsigned 8-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of unsigned 8-bit integers which was read.</returns>
        public byte[] ReadBinaryBlockOfByte(bool seekToBlock)
        {
            return ReadBinaryBlock<byte>(seekToBlock, false);
        }

        /// <summary>
        /// Reads an array of unsigned 8-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 8-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadBinaryBlockOfByte(byte[] data, long index, long count)
        {
            return ReadBinaryBlockOfByte(data, index, count, false);
        }

        /// <summary>
        /// Reads an array of unsigned 8-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of unsigned 8-bit integers which was read.</returns>
        public byte[] ReadLineBinaryBlockOfByte()
        {
            return ReadLineBinaryBlockOfByte(false);
        }

        /// <summary>
        /// Reads an array of unsigned 8-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of unsigned 8-bit integers which was read.</returns>
        public byte[] ReadLineBinaryBlockOfByte(bool seekToBlock)
        {
            // The flush flag true means a definite-length block also has its trailing bytes
            // discarded.
            return ReadBinaryBlock<byte>(seekToBlock, true);
        }

        /// <summary>
        /// Reads an array of unsigned 8-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 8-bir integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfByte(byte[] data, long index)
        {
            return ReadLineBinaryBlockOfByte(data, index, false);
        }

        /// <summary>
        /// Reads an array of unsigned 8-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 8-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfByte(byte[] data, long index, bool seekToBlock)
        {
            // Validation precedes the lock. The read then fills from index to the end of the
            // array.
            ValidateArrayParametersForRead(data, index);

            lock (ReaderWriter.SyncRoot)
            {
                // Calls a four-argument overload that is not in this file.
                long retVal = ReadBinaryBlockOfByte(data, index, data.LongLength - index, seekToBlock);
                // Drops trailing bytes after a definite-length block within the same lock, so the
                // read and the trim stay atomic.
                SkipUntilEndIfDefiniteLengthBlock();
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of signed 8-bit integers as a binary block from the buffer.
        /// </summary>
        /// <returns>The array of signed 8-bit integers which was read.</returns>
        public sbyte[] ReadBinaryBlockOfSByte()
        {
            return ReadBinaryBlockOfSByte(false);
        }

        /// <summary>
        /// Reads an array of signed 8-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of signed 8-bit integers which was read.</returns>
        public sbyte[] ReadBinaryBlockOfSByte(bool seekToBlock)
        {
            return ReadBinaryBlock<sbyte>(seekToBlock, false);
        }

        /// <summary>
        /// Reads an array of signed 8-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 8-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadBinaryBlockOfSByte(sbyte[] data, long index, long count)
        {
            return ReadBinaryBlockOfSByte(data, index, count, false);
        }

        /// <summary>
        /// Reads an array of signed 8-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of signed 8-bit integers which was read.</returns>
        public sbyte[] ReadLineBinaryBlockOfSByte()
        {
            return ReadLineBinaryBlockOfSByte(false);
        }

        /// <summary>
        /// Reads an array of signed 8-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of signed 8-bit integers which was read.</returns>
        public sbyte[] ReadLineBinaryBlockOfSByte(bool seekToBlock)
        {
            return ReadBinaryBlock<sbyte>(seekToBlock, true);
        }

        /// <summary>
        /// Reads an array of signed 8-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 8-bir integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfSByte(sbyte[] data, long index)
        {
            return ReadLineBinaryBlockOfSByte(data, index, false);
        }

        /// <summary>
        /// Reads an array of signed 8-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 8-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfSByte(sbyte[] data, long index, bool seekToBlock)
        {
            ValidateArrayParametersForRead(data, index);

            lock (ReaderWriter.SyncRoot)
            {
                long retVal = ReadBinaryBlockOfSByte(data, index, data.LongLength - index, seekToBlock);
                SkipUntilEndIfDefiniteLengthBlock();
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of signed 16-bit integers as a binary block from the buffer.
        /// </summary>
        /// <returns>The array of signed 16-bit integers which was read.</returns>
        public short[] ReadBinaryBlockOfInt16()
        {
            return ReadBinaryBlockOfInt16(false);
        }

        /// <summary>
        /// Reads an array of signed 16-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of signed 16-bit integers which was read.</returns>
        public short[] ReadBinaryBlockOfInt16(bool seekToBlock)
        {
            return ReadBinaryBlock<short>(seekToBlock, false);
        }

        /// <summary>
        /// Reads an array of signed 16-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 16-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadBinaryBlockOfInt16(short[] data, long index, long count)
        {
            return ReadBinaryBlockOfInt16(data, index, count, false);
        }

        /// <summary>
        /// Reads an array of signed 16-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of signed 16-bit integers which was read.</returns>
        public short[] ReadLineBinaryBlockOfInt16()
        {
            return ReadLineBinaryBlockOfInt16(false);
        }


        /// <summary>
        /// Reads an array of signed 16-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of signed 16-bit integers which was read.</returns>
        public short[] ReadLineBinaryBlockOfInt16(bool seekToBlock)
        {
            return ReadBinaryBlock<short>(seekToBlock, true);
        }

        /// <summary>
        /// Reads an array of signed 16-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 16-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfInt16(short[] data, long index)
        {
            return ReadLineBinaryBlockOfInt16(data, index, false);
        }

        /// <summary>
        /// Reads an array of signed 16-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 16-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfInt16(short[] data, long index, bool seekToBlock)
        {
            ValidateArrayParametersForRead(data, index);

            lock (ReaderWriter.SyncRoot)
            {
                long retVal = ReadBinaryBlockOfInt16(data, index, data.LongLength - index, seekToBlock);
                SkipUntilEndIfDefiniteLengthBlock();
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of unsigned 16-bit integers as a binary block from the buffer.
        /// </summary>
        /// <returns>The array of unsigned 16-bit integers which was read.</returns>
        public ushort[] ReadBinaryBlockOfUInt16()
        {
            return ReadBinaryBlockOfUInt16(false);
        }

        /// <summary>
        /// Reads an array of unsigned 16-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of unsigned 16-bit integers which was read.</returns>
        public ushort[] ReadBinaryBlockOfUInt16(bool seekToBlock)
        {
            return ReadBinaryBlock<ushort>(seekToBlock, false);
        }

        /// <summary>
        /// Reads an array of unsigned 16-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 16-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadBinaryBlockOfUInt16(ushort[] data, long index, long count)
        {
            return ReadBinaryBlockOfUInt16(data, index, count, false);
        }

        /// <summary>
        /// Reads an array of unsigned 16-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of unsigned 16-bit integers which was read.</returns>
        public ushort[] ReadLineBinaryBlockOfUInt16()
        {
            return ReadLineBinaryBlockOfUInt16(false);
        }

        /// <summary>
        /// Reads an array of unsigned 16-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of unsigned 16-bit integers which was read.</returns>
        public ushort[] ReadLineBinaryBlockOfUInt16(bool seekToBlock)
        {
            return ReadBinaryBlock<ushort>(seekToBlock, true);
        }

        /// <summary>
        /// Reads an array of unsigned 16-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 16-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfUInt16(ushort[] data, long index)
        {
            return ReadLineBinaryBlockOfUInt16(data, index, false);
        }

        /// <summary>
        /// Reads an array of unsigned 16-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 16-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfUInt16(ushort[] data, long index, bool seekToBlock)
        {
            ValidateArrayParametersForRead(data, index);

            lock (ReaderWriter.SyncRoot)
            {
                long retVal = ReadBinaryBlockOfUInt16(data, index, data.LongLength - index, seekToBlock);
                SkipUntilEndIfDefiniteLengthBlock();
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of signed 32-bit integers as a binary block from the buffer.
        /// </summary>
        /// <returns>The array of signed 32-bit integers which was read.</returns>
        public int[] ReadBinaryBlockOfInt32()
        {
            return ReadBinaryBlockOfInt32(false);
        }

        /// <summary>
        /// Reads an array of signed 32-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of signed 32-bit integers which was read.</returns>
        public int[] ReadBinaryBlockOfInt32(bool seekToBlock)
        {
            return ReadBinaryBlock<int>(seekToBlock, false);
        }

        /// <summary>
        /// Reads an array of signed 32-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 32-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadBinaryBlockOfInt32(int[] data, long index, long count)
        {
            return ReadBinaryBlockOfInt32(data, index, count, false);
        }

        /// <summary>
        /// Reads an array of signed 32-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of signed 32-bit integers which was read.</returns>
        public int[] ReadLineBinaryBlockOfInt32()
        {
            return ReadLineBinaryBlockOfInt32(false);
        }

        /// <summary>
        /// Reads an array of signed 32-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of signed 32-bit integers which was read.</returns>
        public int[] ReadLineBinaryBlockOfInt32(bool seekToBlock)
        {
            return ReadBinaryBlock<int>(seekToBlock, true);
        }

        /// <summary>
        /// Reads an array of signed 32-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 32-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfInt32(int[] data, long index)
        {
            return ReadLineBinaryBlockOfInt32(data, index, false);
        }

        /// <summary>
        /// Reads an array of signed 32-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 32-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfInt32(int[] data, long index, bool seekToBlock)
        {
            ValidateArrayParametersForRead(data, index);

            lock (ReaderWriter.SyncRoot)
            {
                long retVal = ReadBinaryBlockOfInt32(data, index, data.LongLength - index, seekToBlock);
                SkipUntilEndIfDefiniteLengthBlock();
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of unsigned 32-bit integers as a binary block from the buffer.
        /// </summary>
        /// <returns>The array of unsigned 32-bit integers which was read.</returns>
        public uint[] ReadBinaryBlockOfUInt32()
        {
            return ReadBinaryBlockOfUInt32(false);
        }

        /// <summary>
        /// Reads an array of unsigned 32-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of unsigned 32-bit integers which was read.</returns>
        public uint[] ReadBinaryBlockOfUInt32(bool seekToBlock)
        {
            return ReadBinaryBlock<uint>(seekToBlock, false);
        }

        /// <summary>
        /// Reads an array of unsigned 32-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 32-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadBinaryBlockOfUInt32(uint[] data, long index, long count)
        {
            return ReadBinaryBlockOfUInt32(data, index, count, false);
        }

        /// <summary>
        /// Reads an array of unsigned 32-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of unsigned 32-bit integers which was read.</returns>
        public uint[] ReadLineBinaryBlockOfUInt32()
        {
            return ReadLineBinaryBlockOfUInt32(false);
        }

        /// <summary>
        /// Reads an array of unsigned 32-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of unsigned 32-bit integers which was read.</returns>
        public uint[] ReadLineBinaryBlockOfUInt32(bool seekToBlock)
        {
            return ReadBinaryBlock<uint>(seekToBlock, true);
        }

        /// <summary>
        /// Reads an array of unsigned 32-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 32-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfUInt32(uint[] data, long index)
        {
            return ReadLineBinaryBlockOfUInt32(data, index, false);
        }

        /// <summary>
        /// Reads an array of unsigned 32-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 32-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfUInt32(uint[] data, long index, bool seekToBlock)
        {
            ValidateArrayParametersForRead(data, index);

            lock (ReaderWriter.SyncRoot)
            {
                long retVal = ReadBinaryBlockOfUInt32(data, index, data.LongLength - index, seekToBlock);
                SkipUntilEndIfDefiniteLengthBlock();
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of signed 64-bit integers as a binary block from the buffer.
        /// </summary>
        /// <returns>The array of signed 64-bit integers which was read.</returns>
        public long[] ReadBinaryBlockOfInt64()
        {
            return ReadBinaryBlockOfInt64(false);
        }

        /// <summary>
        /// Reads an array of signed 64-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of signed 64-bit integers which was read.</returns>
        public long[] ReadBinaryBlockOfInt64(bool seekToBlock)
        {
            // With a block encoding this throws when the format is built, before anything is read.
            return ReadBinaryBlock<long>(seekToBlock, false);
        }

        /// <summary>
        /// Reads an array of signed 64-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 64-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadBinaryBlockOfInt64(long[] data, long index, long count)
        {
            return ReadBinaryBlockOfInt64(data, index, count, false);
        }

        /// <summary>
        /// Reads an array of signed 64-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of signed 64-bit integers which was read.</returns>
        public long[] ReadLineBinaryBlockOfInt64()
        {
            return ReadLineBinaryBlockOfInt64(false);
        }

        /// <summary>
        /// Reads an array of signed 64-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of signed 64-bit integers which was read.</returns>
        public long[] ReadLineBinaryBlockOfInt64(bool seekToBlock)
        {
            return ReadBinaryBlock<long>(seekToBlock, true);
        }

        /// <summary>
        /// Reads an array of signed 64-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 64-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfInt64(long[] data, long index)
        {
            return ReadLineBinaryBlockOfInt64(data, index, false);
        }

        /// <summary>
        /// Reads an array of signed 64-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed 64-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfInt64(long[] data, long index, bool seekToBlock)
        {
            ValidateArrayParametersForRead(data, index);

            lock (ReaderWriter.SyncRoot)
            {
                long retVal = ReadBinaryBlockOfInt64(data, index, data.LongLength - index, seekToBlock);
                SkipUntilEndIfDefiniteLengthBlock();
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of unsigned 64-bit integers as a binary block from the buffer.
        /// </summary>
        /// <returns>The array of unsigned 64-bit integers which was read.</returns>
        public ulong[] ReadBinaryBlockOfUInt64()
        {
            return ReadBinaryBlockOfUInt64(false);
        }

        /// <summary>
        /// Reads an array of unsigned 64-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of unsigned 64-bit integers which was read.</returns>
        public ulong[] ReadBinaryBlockOfUInt64(bool seekToBlock)
        {
            return ReadBinaryBlock<ulong>(seekToBlock, false);
        }

        /// <summary>
        /// Reads an array of unsigned 64-bit integers as a binary block from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 64-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadBinaryBlockOfUInt64(ulong[] data, long index, long count)
        {
            return ReadBinaryBlockOfUInt64(data, index, count, false);
        }

        /// <summary>
        /// Reads an array of unsigned 64-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of unsigned 64-bit integers which was read.</returns>
        public ulong[] ReadLineBinaryBlockOfUInt64()
        {
            return ReadLineBinaryBlockOfUInt64(false);
        }

        /// <summary>
        /// Reads an array of unsigned 64-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of unsigned 64-bit integers which was read.</returns>
        public ulong[] ReadLineBinaryBlockOfUInt64(bool seekToBlock)
        {
            return ReadBinaryBlock<ulong>(seekToBlock, true);
        }

        /// <summary>
        /// Reads an array of unsigned 64-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 64-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfUInt64(ulong[] data, long index)
        {
            return ReadLineBinaryBlockOfUInt64(data, index, false);
        }

        /// <summary>
        /// Reads an array of unsigned 64-bit integers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the unsigned 64-bit integers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfUInt64(ulong[] data, long index, bool seekToBlock)
        {
            ValidateArrayParametersForRead(data, index);

            lock (ReaderWriter.SyncRoot)
            {
                long retVal = ReadBinaryBlockOfUInt64(data, index, data.LongLength - index, seekToBlock);
                SkipUntilEndIfDefiniteLengthBlock();
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of signed or unsigned single-precision floating point numbers as a binary block from the buffer.
        /// </summary>
        /// <returns>The array of single-precision floating point numbers which was read.</returns>
        public float[] ReadBinaryBlockOfSingle()
        {
            return ReadBinaryBlockOfSingle(false);
        }

        /// <summary>
        /// Reads an array of signed or unsigned single-precision floating point numbers as a binary block from the buffer.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of single-precision floating point numbers which was read.</returns>
        public float[] ReadBinaryBlockOfSingle(bool seekToBlock)
        {
            return ReadBinaryBlock<float>(seekToBlock, false);
        }

        /// <summary>
        /// Reads an array of signed or unsigned single-precision floating point numbers as a binary block from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the signed or unsigned single-precision floating point numbers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadBinaryBlockOfSingle(float[] data, long index, long count)
        {
            return ReadBinaryBlockOfSingle(data, index, count, false);
        }

        /// <summary>
        /// Reads an array of signed or unsigned single-precision floating point numbers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of signed or unsigned single-precision floating point numbers which was read.</returns>
        public float[] ReadLineBinaryBlockOfSingle()
        {
            return ReadLineBinaryBlockOfSingle(false);
        }

        /// <summary>
        /// Reads an array of signed or unsigned single-precision floating point numbers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of signed or unsigned single-precision floating point numbers which was read.</returns>
        public float[] ReadLineBinaryBlockOfSingle(bool seekToBlock)
        {
            return ReadBinaryBlock<float>(seekToBlock, true);
        }

        /// <summary>
        /// Reads an array of signed or unsigned single-precision floating point numbers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed or unsigned single-precision floating point numbers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfSingle(float[] data, long index)
        {
            return ReadLineBinaryBlockOfSingle(data, index, false);
        }

        /// <summary>
        /// Reads an array of signed or unsigned single-precision floating point numbers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the signed or unsigned single-precision floating point numbers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfSingle(float[] data, long index, bool seekToBlock)
        {
            ValidateArrayParametersForRead(data, index);

            lock (ReaderWriter.SyncRoot)
            {
                long retVal = ReadBinaryBlockOfSingle(data, index, data.LongLength - index, seekToBlock);
                SkipUntilEndIfDefiniteLengthBlock();
                return retVal;
            }
        }

        /// <summary>
        /// Reads an array of signed or unsigned double-precision floating point numbers as a binary block from the buffer.
        /// </summary>
        /// <returns>The array of double-precision floating point numbers.</returns>
        public double[] ReadBinaryBlockOfDouble()
        {
            return ReadBinaryBlockOfDouble(false);
        }

        /// <summary>
        /// Reads an array of signed or unsigned double-precision floating point numbers as a binary block from the buffer.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of double-precision floating point numbers.</returns>
        public double[] ReadBinaryBlockOfDouble(bool seekToBlock)
        {
            return ReadBinaryBlock<double>(seekToBlock, false);
        }

        /// <summary>
        /// Reads an array of signed or unsigned double-precision floating point numbers as a binary block from the buffer.
        /// </summary>
        /// <param name="data">The buffer to scan the signed or unsigned double-precision floating point numbers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="count">The number of elements to read from the buffer to the output data array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadBinaryBlockOfDouble(double[] data, long index, long count)
        {
            return ReadBinaryBlockOfDouble(data, index, count, false);
        }

        /// <summary>
        /// Reads an array of signed or unsigned double-precision floating point numbers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <returns>The array of double-precision floating point numbers.</returns>
        public double[] ReadLineBinaryBlockOfDouble()
        {
            return ReadLineBinaryBlockOfDouble(false);
        }

        /// <summary>
        /// Reads an array of signed or unsigned double-precision floating point numbers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The array of double-precision floating point numbers.</returns>
        public double[] ReadLineBinaryBlockOfDouble(bool seekToBlock)
        {
            return ReadBinaryBlock<double>(seekToBlock, true);
        }

        /// <summary>
        /// Reads an array of signed or unsigned double-precision floating point numbers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the double-precision floating point numbers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfDouble(double[] data, long index)
        {
            return ReadLineBinaryBlockOfDouble(data, index, false);
        }

        /// <summary>
        /// Reads an array of signed or unsigned double-precision floating point numbers as a binary block from the buffer. Then, discards the last block from the buffer until the END indicator is found.
        /// </summary>
        /// <param name="data">The buffer to scan the double-precision floating point numbers into.</param>
        /// <param name="index">The start position to read in the source array.</param>
        /// <param name="seekToBlock">Determines whether to discard characters until the binary header is found.</param>
        /// <returns>The number of elements which were read.</returns>
        public long ReadLineBinaryBlockOfDouble(double[] data, long index, bool seekToBlock)
        {
            ValidateArrayParametersForRead(data, index);

            lock (ReaderWriter.SyncRoot)
            {
                long retVal = ReadBinaryBlockOfDouble(data, index, data.LongLength - index, seekToBlock);
                SkipUntilEndIfDefiniteLengthBlock();
                return retVal;
            }
        }

        /// <summary>
        /// Reads characters from the buffer until a character is found that is not in the specified SCPI params string.
        /// </summary>
        /// <param name="characters">The list of valid SCPI parameter characters.</param>
        /// <returns>The string which was read. Returns an empty string if no characters were read.</returns>
        public string ReadWhileMatch(string characters)
        {
            if (characters == null)
            {
                throw new ArgumentNullException("characters");
            }

            lock (ReaderWriter.SyncRoot)
            {
                // Clears any earlier cached failure before the character loop.
                ReaderWriter.DiscardCachedException();

                var stringBuilder = new StringBuilder();

                bool timedOut;
                do
                {
                    char ch = ReaderWriter.Read(out timedOut);
                    // Matching characters accumulate. The first non-matching character ends the
                    // scan.
                    if (characters.IndexOf(ch) >= 0)
                    {
                        stringBuilder.Append(ch);
                    }
                    else
                    {
                        // The non-matching character is pushed back, so the next read returns it.
                        ReaderWriter.UnreadByte();
                        break;
                    }
                } while (!timedOut);

                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Reads characters from the buffer until the specified character is found and writes the result to the first string.
        /// </summary>
        /// <param name="ch">Character to read the buffer up to. The match character is removed from the buffer, but not included in the output parameter.</param>
        /// <returns>The string which was read. Returns an empty string if no characters were read.</returns>
        public string ReadUntilMatch(char ch)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();

                var stringBuilder = new StringBuilder();

                bool timedOut;
                do
                {
                    char next = ReaderWriter.Read(out timedOut);
                    // The matching character is consumed but never appended, so it is lost from
                    // both the output and the buffer.
                    if (next != ch)
                    {
                        stringBuilder.Append(next);
                    }
                    else
                    {
                        break;
                    }
                } while (!timedOut);

                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Reads characters from the buffer until a character is found that is in the specified SCPI params string and writes the result to the first string.
        /// </summary>
        /// <param name="characters">The list of delimiting characters for match suppression.</param>
        /// <param name="discardMatch">If set to true, discards the matching charater. If set to false, matching character will be the first character in the next read.</param>
        /// <returns>The string which was read. Returns an empty string if no characters were read.</returns>
        public string ReadUntilMatch(string characters, bool discardMatch)
        {
            if (characters == null)
            {
                throw new ArgumentNullException("characters");
            }

            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();

                var stringBuilder = new StringBuilder();

                bool timedOut;
                do
                {
                    char ch = ReaderWriter.Read(out timedOut);
                    // IndexOf of -1 means the character is not a delimiter, so it belongs to the
                    // output.
                    if (characters.IndexOf(ch) == -1)
                    {
                        stringBuilder.Append(ch);
                    }
                    else
                    {
                        // With discardMatch the delimiter stays consumed. Otherwise it is unread
                        // so the next read starts with it.
                        if (discardMatch)
                        {
                            break;
                        }
                        ReaderWriter.UnreadByte();
                        break;
                    }
                }
                while (!timedOut);

                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Reads characters from the buffer until the end of the string.
        /// </summary>
        /// <returns>The string which was read. </returns>
        public string ReadUntilEnd()
        {
            string output;
            // "%t" reads until END, keeping everything, including any line terminators.
            Scanf("%t", out output);
            return output;
        }

        /// <summary>
        /// Skips the specified number of characters.
        /// </summary>
        /// <param name="count">The number of characters to skip.</param>
        public void Skip(long count)
        {
            // A zero or negative count is a no-op, so the buffer is never touched for it.
            if (count <= 0)
            {
                return;
            }

            string discarded;
            // "%*#c" consumes exactly count characters without storing them. For example, count 4
            // drops the next four bytes.
            Scanf("%*#c", new long[] { count }, out discarded);
        }

        /// <summary>
        /// Skips the rest of the bytes in the read buffer until the end of the string.
        /// </summary>
        public void SkipUntilEnd()
        {
            string discarded;
            // Same "%t" read as ReadUntilEnd, but the text is discarded.
            Scanf("%t", out discarded);
        }

        /// <summary>
        /// Only definite-length blocks leave trailing bytes after the data. Indefinite blocks
        /// already run to END.
        /// </summary>
        void SkipUntilEndIfDefiniteLengthBlock()
        {
            if (this.BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData)
            {
                // trim extra bytes from the end of binary block
                string extra;
                // Uses the non-discarding scan so a cached exception from the block read just
                // before is not cleared.
                ScanfNoDiscardException("%t", out extra);
            }
        }

        /// <summary>
        /// Skips the specified string if it is found at the current position in the buffer.
        /// </summary>
        /// <param name="data">The string to skip.</param>
        public void SkipString(string data)
        {
            // A null or empty string skips nothing and reads nothing.
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            string discarded;
            // data is used as the format itself, so '%' sequences in it act as conversions, not
            // literal text.
            Scanf(data, out discarded);
        }

#endregion

#region Scanf/Printf

        /// <summary>
        /// Writes the formatted representation of the argument list specified to the buffer using the settings of the formatted I/O object.
        /// </summary>
        /// <param name="data">The format string to write.</param>
        public void Printf(string data)
        {
            // An empty argument array, so the format must contain no conversions that need
            // arguments.
            Printf(data, new object[0]);
        }

        /// <summary>
        /// Writes the specified data to the underlying buffer.
        /// </summary>
        /// <param name="format">The format which is used for printing.</param>
        /// <param name="args">The data to write.</param>
        public void Printf(string format, params object[] args)
        {
            // TypeFormatter may be null, in which case the default formatter is used, as the
            // property states.
            FormattedWriter.Printf(TypeFormatter, ReaderWriter, format, args);
        }

        /// <summary>
        /// Writes the formatted representation of the argument list to the buffer using the settings of the formatted I/O object. Flushes the write buffer.
        /// </summary>
        /// <param name="data">The format string to write.</param>
        public void PrintfAndFlush(string data)
        {
            PrintfAndFlush(data, new object[0]);
        }

        /// <summary>
        /// Writes the formatted representation of the argument list to the buffer using the settings of the formatted I/O object. Flushes the write buffer.
        /// </summary>
        /// <param name="format">The format string to write.</param>
        /// <param name="args">Arguments to the format string.</param>
        public void PrintfAndFlush(string format, params object[] args)
        {
            // The lock keeps formatting and the END flush together against concurrent writers.
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.Printf(TypeFormatter, ReaderWriter, format, args);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArray(string format, byte* pArray, params long[] inputs)
        {
            // No lock is taken here. Callers that need the array write to stay contiguous must
            // hold SyncRoot themselves.
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArray(string format, sbyte* pArray, params long[] inputs)
        {
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArray(string format, short* pArray, params long[] inputs)
        {
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArray(string format, ushort* pArray, params long[] inputs)
        {
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArray(string format, int* pArray, params long[] inputs)
        {
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArray(string format, uint* pArray, params long[] inputs)
        {
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArray(string format, long* pArray, params long[] inputs)
        {
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArray(string format, ulong* pArray, params long[] inputs)
        {
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArray(string format, float* pArray, params long[] inputs)
        {
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArray(string format, double* pArray, params long[] inputs)
        {
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays. Flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArrayAndFlush(string format, byte* pArray, params long[] inputs)
        {
            // The lock covers both the array write and the END flush, so the message goes out
            // whole.
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays. Flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArrayAndFlush(string format, sbyte* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays. Flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArrayAndFlush(string format, short* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays. Flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArrayAndFlush(string format, ushort* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays. Flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArrayAndFlush(string format, int* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays. Flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArrayAndFlush(string format, uint* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays. Flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArrayAndFlush(string format, long* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays. Flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArrayAndFlush(string format, ulong* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays. Flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArrayAndFlush(string format, float* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes fixed number of elements to the buffer according to the format. This method is used for outputing numeric arrays. Flushes the buffer asserting the END indicator on the last byte.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        public unsafe void PrintfArrayAndFlush(string format, double* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Unlike Scanf, this leaves any cached exception in place. It is meant for use inside a
        /// sequence that already cleared it once.
        /// </summary>
        void ScanfNoDiscardException<T>(string format, out T output)
        {
            FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output);
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T">Data type of provided <paramref name="output"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="output">The formatted output data from the buffer.</param>
        public void Scanf<T>(string format, out T output)
        {
            // Every public Scanf clears the cached exception and then parses under the lock, so a
            // multi-field read cannot interleave with another thread's read.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output);
            }
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T1">Data type of provided <paramref name="output1"/> parameter.</typeparam>
        /// <typeparam name="T2">Data type of provided <paramref name="output2"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="output1">The formatted output data from the buffer.</param>
        /// <param name="output2">The formatted output data from the buffer.</param>
        public void Scanf<T1, T2>(string format, out T1 output1, out T2 output2)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummy;
                // The reader always takes seven outputs. Unused slots are filled with DummyOutput
                // so the format's conversions bind only to the real outputs.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output1, out output2, out dummy, out dummy, out dummy, out dummy, out dummy);
            }
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T1">Data type of provided <paramref name="output1"/> parameter.</typeparam>
        /// <typeparam name="T2">Data type of provided <paramref name="output2"/> parameter.</typeparam>
        /// <typeparam name="T3">Data type of provided <paramref name="output3"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="output1">The formatted output data from the buffer.</param>
        /// <param name="output2">The formatted output data from the buffer.</param>
        /// <param name="output3">The formatted output data from the buffer.</param>
        public void Scanf<T1, T2, T3>(string format, out T1 output1, out T2 output2, out T3 output3)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummy;
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output1, out output2, out output3, out dummy, out dummy, out dummy, out dummy);
            }
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T1">Data type of provided <paramref name="output1"/> parameter.</typeparam>
        /// <typeparam name="T2">Data type of provided <paramref name="output2"/> parameter.</typeparam>
        /// <typeparam name="T3">Data type of provided <paramref name="output3"/> parameter.</typeparam>
        /// <typeparam name="T4">Data type of provided <paramref name="output4"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="output1">The formatted output data from the buffer.</param>
        /// <param name="output2">The formatted output data from the buffer.</param>
        /// <param name="output3">The formatted output data from the buffer.</param>
        /// <param name="output4">The formatted output data from the buffer.</param>
        public void Scanf<T1, T2, T3, T4>(string format, out T1 output1, out T2 output2, out T3 output3, out T4 output4)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummy;
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output1, out output2, out output3, out output4, out dummy, out dummy, out dummy);
            }
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T1">Data type of provided <paramref name="output1"/> parameter.</typeparam>
        /// <typeparam name="T2">Data type of provided <paramref name="output2"/> parameter.</typeparam>
        /// <typeparam name="T3">Data type of provided <paramref name="output3"/> parameter.</typeparam>
        /// <typeparam name="T4">Data type of provided <paramref name="output4"/> parameter.</typeparam>
        /// <typeparam name="T5">Data type of provided <paramref name="output5"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="output1">The formatted output data from the buffer.</param>
        /// <param name="output2">The formatted output data from the buffer.</param>
        /// <param name="output3">The formatted output data from the buffer.</param>
        /// <param name="output4">The formatted output data from the buffer.</param>
        /// <param name="output5">The formatted output data from the buffer.</param>
        public void Scanf<T1, T2, T3, T4, T5>(string format, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummy;
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output1, out output2, out output3, out output4, out output5, out dummy, out dummy);
            }
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T1">Data type of provided <paramref name="output1"/> parameter.</typeparam>
        /// <typeparam name="T2">Data type of provided <paramref name="output2"/> parameter.</typeparam>
        /// <typeparam name="T3">Data type of provided <paramref name="output3"/> parameter.</typeparam>
        /// <typeparam name="T4">Data type of provided <paramref name="output4"/> parameter.</typeparam>
        /// <typeparam name="T5">Data type of provided <paramref name="output5"/> parameter.</typeparam>
        /// <typeparam name="T6">Data type of provided <paramref name="output6"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="output1">The formatted output data from the buffer.</param>
        /// <param name="output2">The formatted output data from the buffer.</param>
        /// <param name="output3">The formatted output data from the buffer.</param>
        /// <param name="output4">The formatted output data from the buffer.</param>
        /// <param name="output5">The formatted output data from the buffer.</param>
        /// <param name="output6">The formatted output data from the buffer.</param>
        public void Scanf<T1, T2, T3, T4, T5, T6>(string format, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5, out T6 output6)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummy;
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output1, out output2, out output3, out output4, out output5, out output6, out dummy);
            }
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T1">Data type of provided <paramref name="output1"/> parameter.</typeparam>
        /// <typeparam name="T2">Data type of provided <paramref name="output2"/> parameter.</typeparam>
        /// <typeparam name="T3">Data type of provided <paramref name="output3"/> parameter.</typeparam>
        /// <typeparam name="T4">Data type of provided <paramref name="output4"/> parameter.</typeparam>
        /// <typeparam name="T5">Data type of provided <paramref name="output5"/> parameter.</typeparam>
        /// <typeparam name="T6">Data type of provided <paramref name="output6"/> parameter.</typeparam>
        /// <typeparam name="T7">Data type of provided <paramref name="output7"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="output1">The formatted output data from the buffer.</param>
        /// <param name="output2">The formatted output data from the buffer.</param>
        /// <param name="output3">The formatted output data from the buffer.</param>
        /// <param name="output4">The formatted output data from the buffer.</param>
        /// <param name="output5">The formatted output data from the buffer.</param>
        /// <param name="output6">The formatted output data from the buffer.</param>
        /// <param name="output7">The formatted output data from the buffer.</param>
        public void Scanf<T1, T2, T3, T4, T5, T6, T7>(string format, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5, out T6 output6, out T7 output7)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output1, out output2, out output3, out output4, out output5, out output6, out output7);
            }
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T">Data type of provided <paramref name="output"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="inputs">Arguments to the format string. Their amount and types are defined by corresponding 'as' type codes in the format (e.g. "%2d%3u@1").</param>
        /// <param name="output">The formatted output data from the buffer.</param>
        public void Scanf<T>(string format, long[] inputs, out T output)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummy;
                // inputs supplies counts for '#' conversions in order. For example, "%#s" with
                // inputs {5} limits the string to 5 characters.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output, out dummy, out dummy, out dummy, out dummy, out dummy, out dummy);
            }
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T1">Data type of provided <paramref name="output1"/> parameter.</typeparam>
        /// <typeparam name="T2">Data type of provided <paramref name="output2"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="inputs">Arguments to the format string. Their amount and types are defined by corresponding 'as' type codes in the format (e.g. "%2d%3u@1").</param>
        /// <param name="output1">The formatted output data from the buffer.</param>
        /// <param name="output2">The formatted output data from the buffer.</param>
        public void Scanf<T1, T2>(string format, long[] inputs, out T1 output1, out T2 output2)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummy;
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output1, out output2, out dummy, out dummy, out dummy, out dummy, out dummy);
            }
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T1">Data type of provided <paramref name="output1"/> parameter.</typeparam>
        /// <typeparam name="T2">Data type of provided <paramref name="output2"/> parameter.</typeparam>
        /// <typeparam name="T3">Data type of provided <paramref name="output3"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="inputs">Arguments to the format string. Their amount and types are defined by corresponding 'as' type codes in the format (e.g. "%2d%3u@1").</param>
        /// <param name="output1">The formatted output data from the buffer.</param>
        /// <param name="output2">The formatted output data from the buffer.</param>
        /// <param name="output3">The formatted output data from the buffer.</param>
        public void Scanf<T1, T2, T3>(string format, long[] inputs, out T1 output1, out T2 output2, out T3 output3)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummy;
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output1, out output2, out output3, out dummy, out dummy, out dummy, out dummy);
            }
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T1">Data type of provided <paramref name="output1"/> parameter.</typeparam>
        /// <typeparam name="T2">Data type of provided <paramref name="output2"/> parameter.</typeparam>
        /// <typeparam name="T3">Data type of provided <paramref name="output3"/> parameter.</typeparam>
        /// <typeparam name="T4">Data type of provided <paramref name="output4"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="inputs">Arguments to the format string. Their amount and types are defined by corresponding 'as' type codes in the format (e.g. "%2d%3u@1").</param>
        /// <param name="output1">The formatted output data from the buffer.</param>
        /// <param name="output2">The formatted output data from the buffer.</param>
        /// <param name="output3">The formatted output data from the buffer.</param>
        /// <param name="output4">The formatted output data from the buffer.</param>
        public void Scanf<T1, T2, T3, T4>(string format, long[] inputs, out T1 output1, out T2 output2, out T3 output3, out T4 output4)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummy;
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output1, out output2, out output3, out output4, out dummy, out dummy, out dummy);
            }
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T1">Data type of provided <paramref name="output1"/> parameter.</typeparam>
        /// <typeparam name="T2">Data type of provided <paramref name="output2"/> parameter.</typeparam>
        /// <typeparam name="T3">Data type of provided <paramref name="output3"/> parameter.</typeparam>
        /// <typeparam name="T4">Data type of provided <paramref name="output4"/> parameter.</typeparam>
        /// <typeparam name="T5">Data type of provided <paramref name="output5"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="inputs">Arguments to the format string. Their amount and types are defined by corresponding 'as' type codes in the format (e.g. "%2d%3u@1").</param>
        /// <param name="output1">The formatted output data from the buffer.</param>
        /// <param name="output2">The formatted output data from the buffer.</param>
        /// <param name="output3">The formatted output data from the buffer.</param>
        /// <param name="output4">The formatted output data from the buffer.</param>
        /// <param name="output5">The formatted output data from the buffer.</param>
        public void Scanf<T1, T2, T3, T4, T5>(string format, long[] inputs, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummy;
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output1, out output2, out output3, out output4, out output5, out dummy, out dummy);
            }
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T1">Data type of provided <paramref name="output1"/> parameter.</typeparam>
        /// <typeparam name="T2">Data type of provided <paramref name="output2"/> parameter.</typeparam>
        /// <typeparam name="T3">Data type of provided <paramref name="output3"/> parameter.</typeparam>
        /// <typeparam name="T4">Data type of provided <paramref name="output4"/> parameter.</typeparam>
        /// <typeparam name="T5">Data type of provided <paramref name="output5"/> parameter.</typeparam>
        /// <typeparam name="T6">Data type of provided <paramref name="output6"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="inputs">Arguments to the format string. Their amount and types are defined by corresponding 'as' type codes in the format (e.g. "%2d%3u@1").</param>
        /// <param name="output1">The formatted output data from the buffer.</param>
        /// <param name="output2">The formatted output data from the buffer.</param>
        /// <param name="output3">The formatted output data from the buffer.</param>
        /// <param name="output4">The formatted output data from the buffer.</param>
        /// <param name="output5">The formatted output data from the buffer.</param>
        /// <param name="output6">The formatted output data from the buffer.</param>
        public void Scanf<T1, T2, T3, T4, T5, T6>(string format, long[] inputs, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5, out T6 output6)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummy;
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output1, out output2, out output3, out output4, out output5, out output6, out dummy);
            }
        }

        /// <summary>
        /// Scans the buffer for the specified format string. Note: The return type of the method will be the underlying type of the VISA specification. Use SharedTypeCoercion.CoerceOutput method for coercing the result's type to the desired type.
        /// </summary>
        /// <typeparam name="T1">Data type of provided <paramref name="output1"/> parameter.</typeparam>
        /// <typeparam name="T2">Data type of provided <paramref name="output2"/> parameter.</typeparam>
        /// <typeparam name="T3">Data type of provided <paramref name="output3"/> parameter.</typeparam>
        /// <typeparam name="T4">Data type of provided <paramref name="output4"/> parameter.</typeparam>
        /// <typeparam name="T5">Data type of provided <paramref name="output5"/> parameter.</typeparam>
        /// <typeparam name="T6">Data type of provided <paramref name="output6"/> parameter.</typeparam>
        /// <typeparam name="T7">Data type of provided <paramref name="output7"/> parameter.</typeparam>
        /// <param name="format">The format which is used for scanning.</param>
        /// <param name="inputs">Arguments to the format string. Their amount and types are defined by corresponding 'as' type codes in the format (e.g. "%2d%3u@1").</param>
        /// <param name="output1">The formatted output data from the buffer.</param>
        /// <param name="output2">The formatted output data from the buffer.</param>
        /// <param name="output3">The formatted output data from the buffer.</param>
        /// <param name="output4">The formatted output data from the buffer.</param>
        /// <param name="output5">The formatted output data from the buffer.</param>
        /// <param name="output6">The formatted output data from the buffer.</param>
        /// <param name="output7">The formatted output data from the buffer.</param>
        public void Scanf<T1, T2, T3, T4, T5, T6, T7>(string format, long[] inputs, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5, out T6 output6, out T7 output7)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output1, out output2, out output3, out output4, out output5, out output6, out output7);
            }
        }

        /// <summary>
        /// Reads all formatted output data from the buffer. This method is used for inputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        /// <returns>The number of elements that have actually been read from the buffer.</returns>
        public unsafe long ScanfArray(string format, byte* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // Returns the number of elements parsed into pArray. The caller must ensure the
                // pointed buffer holds as many elements as the format may produce.
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads all formatted output data from the buffer. This method is used for inputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        /// <returns>The number of elements that have actually been read from the buffer.</returns>
        public unsafe long ScanfArray(string format, sbyte* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads all formatted output data from the buffer. This method is used for inputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        /// <returns>The number of elements that have actually been read from the buffer.</returns>
        public unsafe long ScanfArray(string format, short* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads all formatted output data from the buffer. This method is used for inputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        /// <returns>The number of elements that have actually been read from the buffer.</returns>
        public unsafe long ScanfArray(string format, ushort* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads all formatted output data from the buffer. This method is used for inputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        /// <returns>The number of elements that have actually been read from the buffer.</returns>
        public unsafe long ScanfArray(string format, int* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads all formatted output data from the buffer. This method is used for inputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        /// <returns>The number of elements that have actually been read from the buffer.</returns>
        public unsafe long ScanfArray(string format, uint* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads all formatted output data from the buffer. This method is used for inputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        /// <returns>The number of elements that have actually been read from the buffer.</returns>
        public unsafe long ScanfArray(string format, long* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads all formatted output data from the buffer. This method is used for inputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        /// <returns>The number of elements that have actually been read from the buffer.</returns>
        public unsafe long ScanfArray(string format, ulong* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads all formatted output data from the buffer. This method is used for inputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        /// <returns>The number of elements that have actually been read from the buffer.</returns>
        public unsafe long ScanfArray(string format, float* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads all formatted output data from the buffer. This method is used for inputing numeric arrays.
        /// </summary>
        /// <param name="format">The format which contains the type code which specifies which inputs to use as output parameters.</param>
        /// <param name="pArray">An unmanaged pointer to the buffer where all the data has been read.</param>
        /// <param name="inputs">Arguments to the format string. Their amount is defined by corresponding type code in the format (#, @1, @2).</param>
        /// <returns>The number of elements that have actually been read from the buffer.</returns>
        public unsafe long ScanfArray(string format, double* pArray, params long[] inputs)
        {
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

#endregion

        /// <summary>
        /// Placeholder type for the unused output slots of the seven-output Scanf. Its values are
        /// never read.
        /// </summary>
        private class DummyOutput
        {
        }
    }
}
