 /*
  * Wraps a message-based instrument session in a buffered formatting layer. Every operation goes
  * through one MessageBasedReaderWriter, built in the constructor, which owns the read and write
  * buffers and the SyncRoot lock. Typed helpers such as WriteList, WriteBinary, ReadListOf and
  * ReadBinaryBlockOf check their arguments, choose a format string and pin arrays for the
  * pointer-based FormattedWriter and FormattedReader calls; binary format strings come from the
  * current BinaryEncoding. Compound steps, such as a value plus a terminator or a write plus a
  * flush, hold SyncRoot across both steps so that threads sharing the connection cannot
  * interleave. Public Scanf variants call DiscardCachedException before parsing, while internal
  * block reads call it once and then use a variant that skips it.
  */
 using System;
using System.Text;
using System.Globalization;

namespace Calvarix.Visa.FormattedIO
{
    /// <summary>
    /// Provides methods for accessing an instrument through a message-based session.
    /// Implements the <see cref="IMessageBasedFormattedIO"/> interface.
    /// </summary>
    public partial class MessageBasedFormattedIO : IMessageBasedFormattedIO 
    {
        #region Defaults
        /// <summary>
        /// Starting size, in bytes, of the read buffer that the constructor hands to the
        /// reader-writer. ReadBufferSize can change it later.
        /// </summary>
        private const int DefaultReadBufferSize = 4096;
        /// <summary>
        /// Starting size, in bytes, of the write buffer, paired with the read buffer above.
        /// WriteBufferSize can change it later.
        /// </summary>
        private const int DefaultWriteBufferSize = 4096;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBasedFormattedIO"/> class.
        /// </summary>
        /// <param name="session">The <see cref="IMessageBasedSession"/> object used to access the device.</param>
        public MessageBasedFormattedIO(IMessageBasedSession session)
        {
            // A null session is rejected before any property is assigned, because both the stored
            // Session and the reader-writer are built from it.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Stored next to the reader-writer, which is built a few lines below on the same
            // session object.
            Session = session;

            // The interface type and resource class are read only here. The termination-character
            // choice made below is therefore fixed for the life of this instance.
            HardwareInterfaceType hardwareInterfaceType = session.HardwareInterfaceType;
            string resourceClass = session.ResourceClass;

            // Serial or TCP/IP and resourceClass is SOCKET: use a special termination character that isn't END.
            bool disableTerminationCharacterOnBinaryRead = (hardwareInterfaceType == HardwareInterfaceType.Serial) ||
                (hardwareInterfaceType == HardwareInterfaceType.Tcp && resourceClass == "SOCKET");

            // Worked cases: a Serial session gives true. A Tcp session gives true only
            // when its resource class equals "SOCKET" exactly, since C# string equality is ordinal
            // and case-sensitive. Any other interface type gives false. Both buffers start at the
            // 4096-byte defaults.
            ReaderWriter = new MessageBasedReaderWriter(session, disableTerminationCharacterOnBinaryRead, DefaultReadBufferSize, DefaultWriteBufferSize);
        }
        #endregion

        #region Instance Properties

        /// <summary>
        /// Holds the session given to the constructor. Traffic in this class goes through
        /// ReaderWriter rather than through calls on the session.
        /// </summary>
        private IMessageBasedSession Session { get; set; }

        /// <summary>
        /// The single shared channel for buffering and locking. Every read, write, flush and
        /// discard in this class goes through it, and its SyncRoot is the lock that compound
        /// operations hold. The setter is private, so the reader-writer is fixed once the
        /// constructor has run.
        /// </summary>
        internal MessageBasedReaderWriter ReaderWriter { get; private set; }
        #endregion

        #region Instance Methods
        
        #region Macros and Format Conversion
        /// <summary>
        /// Printf block formats always begin with "%*", so the element count is taken from the
        /// argument list. The WriteBinary methods pass that count to PrintfArray right after the
        /// data pointer. Example: Int16 under DefiniteLengthBlockData yields "%*hb".
        /// </summary>
        private string GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(Type dataType)
        {
            return GetBinaryFormatStringFromCurrentBinaryEncoding(dataType, "%*");
        }

        /// <summary>
        /// Scanf block formats use a bare "%", or "%#" when variableLength is true, in which case
        /// the count comes from the inputs array. Example: Int32 under IndefiniteLengthBlockData
        /// yields "%lB", or "%#lB" with variableLength.
        /// </summary>
        private string GetBinaryScanfFormatStringFromCurrentBinaryEncoding(Type dataType, bool variableLength)
        {
            string formatPrefix = variableLength ? "%#" : "%";
            return GetBinaryFormatStringFromCurrentBinaryEncoding(dataType, formatPrefix);
        }

        /// <summary>
        /// Joins a prefix, a size modifier and a conversion letter, chosen from BinaryEncoding and
        /// the element type. The header encodings, DefiniteLengthBlockData and IndefiniteLengthBlockData,
        /// keep the type's own modifier and end in 'b' or 'B'. The raw encodings switch to an
        /// integer-width modifier, end in 'y', and add a byte-order flag for little endian. Any
        /// other enum value falls through to the final throw.
        /// </summary>
        private string GetBinaryFormatStringFromCurrentBinaryEncoding(Type type, string formatPrefix)
        {
            // Computed before the encoding is checked, so an unsupported element type throws from
            // the helper even when BinaryEncoding is valid.
            string sizeModifier = GetBinaryFormatStringSizeModifier(type);

            // Both header encodings share this path and differ only in the final letter: 'b' for
            // DefiniteLengthBlockData and 'B' for IndefiniteLengthBlockData.
            if (BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData || BinaryEncoding == BinaryEncoding.IndefiniteLengthBlockData)
            {
                // 64-bit integers are refused for header encodings, even though the size table
                // maps them to "ll". Because of this throw, the Int64 and UInt64 block readers
                // fail under these encodings before any input is consumed.
                if (type == typeof(Int64) || type == typeof(UInt64))
                {
                    throw new InvalidOperationException(Resources.BinaryBlockOfLongNotSupported);
                }

                // Examples: Single with the printf prefix under DefiniteLengthBlockData gives "%*zb". Byte
                // has an empty modifier, so it gives "%*b". UInt16 with the scanf prefix under
                // IndefiniteLengthBlockData gives "%hB".
                return formatPrefix + sizeModifier + (BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData ? 'b' : 'B');
            }
            else if (BinaryEncoding == BinaryEncoding.RawBigEndian || BinaryEncoding == BinaryEncoding.RawLittleEndian)
            {
                // Raw transfers have no float conversion, so floating types are described by the
                // integer width of the same size: Double becomes "ll" and Single becomes "l". The
                // WriteBinary overloads for Single and Double cast their pointers to UInt32 and
                // UInt64 to match.
                if (type == typeof(Double))
                {
                    sizeModifier = "ll";
                }
                else if (type == typeof(Single))
                {
                    sizeModifier = "l";
                }

                // The little-endian flag "!ol" goes between the prefix and the size. Examples:
                // Double, RawLittleEndian, printf prefix gives "%*!ollly". Int32 or Single,
                // RawLittleEndian, printf prefix gives "%*!olly". Int16, RawBigEndian, scanf
                // prefix gives "%hy". Byte, RawBigEndian, printf prefix gives "%*y".
                return formatPrefix + ((BinaryEncoding == BinaryEncoding.RawLittleEndian) ? "!ol" : String.Empty) + sizeModifier + 'y';
            }

            // Reached only when BinaryEncoding holds a value outside the four handled members, for
            // example an integer cast to the enum. The message includes that value.
            throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.UnexpectedBinaryEncodingValue, BinaryEncoding));
        }

        /// <summary>
        /// Maps an element type to its width modifier through Type.GetTypeCode. Signed and unsigned
        /// types of one width therefore share a modifier, and an enum type is treated as its
        /// underlying integer type.
        /// </summary>
        private static string GetBinaryFormatStringSizeModifier(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                // 8-bit elements need no modifier, which leaves only the conversion letter.
                case TypeCode.SByte:
                case TypeCode.Byte:
                    return String.Empty;

                // "h" marks 16-bit elements, so the formatter steps two bytes per value.
                case TypeCode.Int16:
                case TypeCode.UInt16:
                    return "h";

                // In this format language "l" means 32 bits, unlike the C# long; the 64-bit types
                // use "ll" below.
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    return "l";

                // Still returned for 64-bit types. The caller then rejects them for header
                // encodings and keeps "ll" only for raw transfers.
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return "ll";

                // Floats get their own letters, lower-case z for 32-bit and upper-case Z for
                // 64-bit. The raw-encoding branch of the caller replaces both with integer widths.
                case TypeCode.Single:
                    return "z";

                case TypeCode.Double:
                    return "Z";
            }

            // Types with no case above, such as Char, Boolean, Decimal or String, end here with
            // InvalidOperationException naming the type.
            throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Resources.UnexpectedDataType, type.Name));
        }
        #endregion

        #region Reading
        /// <summary>
        /// Shared by ReadInt64, ReadUInt64 and their ReadLine forms. One "%d" conversion serves
        /// both signed and unsigned targets, because the parser learns the target type through T.
        /// </summary>
        private T ReadInteger<T>(bool readAndDiscardUntilEnd)
        {
            T output;

            // With the flag set, "%*T" after the number consumes the rest of the line without
            // storing it, so the next read starts on the next line. Example: for the line "42,7",
            // ReadLineInt64 returns 42 and drops ",7".
            if (readAndDiscardUntilEnd)
            {
                Scanf<T>("%d%*T", out output);
            }
            else
            {
                // Without the flag, anything after the number stays buffered for the next read, so
                // several values on one line can be taken by repeated calls.
                Scanf<T>("%d", out output);
            }

            return output;
        }

        /// <summary>
        /// Same two-mode shape as ReadInteger, with "%e" parsing a floating-point value into a
        /// double.
        /// </summary>
        private double ReadDouble(bool readAndDiscardUntilEnd)
        {
            double output;

            // Example: for the line "1.5E+3;ok", ReadLineDouble returns 1500 and discards ";ok"
            // with the rest of the line.
            if (readAndDiscardUntilEnd)
            {
                Scanf<double>("%e%*T", out output);
            }
            else
            {
                // Leaves whatever follows the number in the read buffer, so ReadDouble can be
                // called again for the next value on the same line.
                Scanf<double>("%e", out output);
            }

            return output;
        }

        /// <summary>
        /// Builds "%," plus the conversion letter plus "%*T". The comma form reads a
        /// comma-separated list whose length comes from the data rather than from the caller, and
        /// then the rest of the line is discarded. Example: typeCode 'g' gives "%,g%*T", and the
        /// line "1.5,2,3e2" yields the three-element array {1.5, 2, 300}.
        /// </summary>
        private TElement[] ReadLineNumericList<TElement>(char typeCode, bool flush)
        {
            // SyncRoot is held around a Scanf call that takes the same lock again. C# locks are
            // re-entrant, so the second acquisition on the same thread does not block.
            lock (ReaderWriter.SyncRoot)
            {
                TElement[] output;
                // The array is created by the parser, so its length is the number of values found
                // before the line ended, not a size chosen here.
                Scanf<TElement[]>("%," + typeCode + "%*T", out output);
                return output;
            }
        }

        /// <summary>
        /// Generic core of the binary block reads that return a new array. seekToBlock skips
        /// leading text up to the '#' header for header encodings. flush consumes what follows a
        /// definite-length block so that the next read starts at fresh data.
        /// </summary>
        private TElement[] ReadBinaryBlock<TElement>(bool seekToBlock, bool flush)
        {
            // Derived before the lock is taken, so an unsupported element type or encoding throws
            // InvalidOperationException without consuming any input. The false argument selects
            // the plain "%" prefix, so no caller-supplied count is involved.
            string format = GetBinaryScanfFormatStringFromCurrentBinaryEncoding(typeof(TElement), false);
            
            lock (ReaderWriter.SyncRoot)
            {
                // Called once, at the start of the whole operation. The seek and the block read
                // below then run without calling it again, unlike the public Scanf overloads,
                // which call it on every invocation.
                ReaderWriter.DiscardCachedException();
                
                // Seeking applies only to header encodings. Raw data has no '#' to look for, and
                // SeekToBinaryBlock returns at once for those encodings as well.
                if (seekToBlock)
                {
                    if (BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData || BinaryEncoding == BinaryEncoding.IndefiniteLengthBlockData)
                    {
                        SeekToBinaryBlock();
                    }
                }
                
                TElement[] output = null;
                // Uses the internal variant that skips DiscardCachedException, so whatever the
                // seek left in the reader-writer is still in place when the block is parsed.
                ScanfNoDiscardException<TElement[]>(format, out output);

                // Set by the ReadLine forms. The trailing-data skip acts only under DefiniteLengthBlockData,
                // so for the other encodings flush changes nothing.
                if (flush)
                {
                    SkipUntilEndIfDefiniteLengthBlock();
                }

                // Returned while the lock is still held, so the seek, the block and the optional
                // trailer skip form one uninterrupted read on this connection.
                return output;
            }
        }

        /// <summary>
        /// Core of the binary block reads into a caller's array: the "%#" format takes count from
        /// the inputs as the capacity of the block, and scanfArray reads into the pinned element
        /// at index.
        /// </summary>
        private unsafe Int64 ReadBinaryBlockInto<TElement>(TElement[] data, Int64 index, Int64 count, bool seekToBlock, ScanfArrayFunc<TElement> scanfArray)
            where TElement : unmanaged
        {
            ValidateArrayParametersForRead(data, index, count);
            string format = GetBinaryScanfFormatStringFromCurrentBinaryEncoding(typeof(TElement), true);

            fixed (TElement* pData = data)
            {
                lock (ReaderWriter.SyncRoot)
                {
                    ReaderWriter.DiscardCachedException();
                    if (seekToBlock)
                    {
                        SeekToBinaryBlock();
                    }

                    return scanfArray(format, pData + index);
                }
            }
        }

        private unsafe delegate Int64 ScanfArrayFunc<TElement>(string format, TElement* pArray) where TElement : unmanaged;

        /// <summary>
        /// Throws away input up to the next '#' and then puts the '#' back, so that the block
        /// header can be parsed from its first character. Raw encodings return at once because
        /// their data has no header.
        /// </summary>
        private void SeekToBinaryBlock()
        {
            if (BinaryEncoding == BinaryEncoding.RawBigEndian || BinaryEncoding == BinaryEncoding.RawLittleEndian)
            {
                // No '#' terminated header
                return;
            }
            
            // Holds SyncRoot for the whole scan so that no other thread can take characters from
            // the buffer in the middle of the search.
            lock (ReaderWriter.SyncRoot)
            {
                char chr = '\0';
                bool endOfMessage;

                // Reads one character per pass and drops everything before the '#'. Example: for
                // "VOLT 1.2;#14ABCD" the nine characters "VOLT 1.2;" are consumed and the loop
                // stops on '#'.
                do
                {
                    chr = ReaderWriter.Read(out endOfMessage);
                }
                while (chr != '#' && !endOfMessage);

                // Raised whenever the message ended during the scan. That includes the case where
                // the '#' is itself the last character of the message. The characters already
                // consumed are not restored.
                if (endOfMessage)
                {
                    throw new VisaException(Resources.BinaryBlockHeaderNotFound);
                }

                // Returns the '#' to the buffer so that the block conversion that follows sees a
                // complete header.
                ReaderWriter.UnreadByte();
            }
        }
        #endregion

        #region Writing

        /// <summary>
        /// Shared precondition check for every ranged write overload. index must address an
        /// existing element, and count may not run past the end of the array. Example: for length
        /// 10, index 7 allows a count of up to 3, and a count of 4 throws
        /// ArgumentOutOfRangeException for count.
        /// </summary>
        private static void ValidateArrayParametersForWrite(Array data, Int64 index, Int64 count)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Uses LongLength so the comparison stays in Int64 like the index. Valid indices run
            // from 0 to LongLength - 1.
            if (index < 0 || index > (data.LongLength - 1))
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // Written as count > LongLength - index rather than index + count > LongLength, so the
            // arithmetic cannot overflow even for a very large count. index is already known to be
            // in range at this point.
            if (count > (data.LongLength - index))
            {
                throw new ArgumentOutOfRangeException("count");
            }
        }
        #endregion

        #region Reading

        /// <summary>
        /// Index-only check for the ReadLine list and block readers, which work out their own
        /// capacity as data.Length - index. For any index that passes, that capacity is at least 1.
        /// </summary>
        private static void ValidateArrayParametersForRead(Array data, Int64 index)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Same index rule as the write-side check. Example: for a 5-element array, indices 0
            // to 4 pass and 5 throws ArgumentOutOfRangeException for index.
            if (index < 0 || index > (data.LongLength - 1))
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }

        /// <summary>
        /// Same index and count rules as the write-side check. It is used by the ReadListOf
        /// overloads that take an explicit count.
        /// </summary>
        private static void ValidateArrayParametersForRead(Array data, Int64 index, Int64 count)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (index < 0 || index > (data.LongLength - 1))
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // Example: for length 8 and index 6, a count of up to 2 passes and a count of 3 throws
            // for count.
            if (count > (data.LongLength - index))
            {
                throw new ArgumentOutOfRangeException("count");
            }
        }
        #endregion

        #endregion

        #region Public Interface Details

        #region Instance Properties

        /// <summary>
        /// Gets or sets the size of the buffer used for read buffering.
        /// </summary>
        /// <value>The size of the read buffer. The default is 4096.</value>
        public Int32 ReadBufferSize
        {
            // The checked cast throws OverflowException if the reader-writer's size does not fit
            // in Int32, rather than returning a wrapped value.
            get { return checked((Int32)ReaderWriter.ReadBufferSize); }
            // The new size goes straight to the reader-writer, which owns the buffer.
            set { ReaderWriter.ReadBufferSize = value; }
        }

        /// <summary>
        /// Gets or sets the size of the buffer used for write buffering.
        /// </summary>
        /// <value>The size of the write buffer. The default is 4096.</value>
        public Int32 WriteBufferSize
        {
            // Same checked narrowing as ReadBufferSize; a size that does not fit in Int32 throws
            // OverflowException instead of wrapping.
            get { return checked((Int32)ReaderWriter.WriteBufferSize); }
            // Applied by the reader-writer, which owns the write buffer.
            set { ReaderWriter.WriteBufferSize = value; }
        }

        /// <summary>
        /// Gets or sets a value that determines whether block transfer data is formatted as big or little endian,
        /// and whether legacy '#' headers are present.
        /// </summary>
        /// <value>The <see cref="BinaryEncoding"/> by which binary values will be transferred. The default is <see cref="BinaryEncoding.DefiniteLengthBlockData"/>.</value>
        public BinaryEncoding BinaryEncoding { get; set; }

        /// <summary>
        /// Passed to every FormattedWriter.Printf and FormattedReader.Scanf call in this class, but
        /// not to the pointer-based PrintfArray and ScanfArray paths. The constructor never assigns
        /// it, so it is null until a caller sets it.
        /// </summary>
        public ITypeFormatter TypeFormatter { get; set; }
        #endregion

        #region Instance Methods

        /// <summary>
        /// Empties data from the read and write buffers.
        /// </summary>
        public void DiscardBuffers()
        {
            // Passing true for both arguments clears the read side and the write side together, so
            // unread input and unsent output are both dropped.
            ReaderWriter.DiscardBuffers(true, true);
        }

        /// <summary>
        /// Sends data out of the write buffer.
        /// </summary>
        /// <param name="sendEnd">true to specify that the termination character is to be sent after all buffered data has been sent. false to specify that the termination character is not to be sent.</param>
        public void FlushWrite(bool sendEnd)
        {
            // Thin pass-through. The AndFlush helpers in this class always pass true, whereas this
            // method lets the caller choose.
            ReaderWriter.FlushWrite(sendEnd);
        }

        #region Write Methods

        /// <summary>
        /// Writes a character to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void Write(Char data)
        {
            // Converts the character to a one-character string and reuses the string overload, so
            // the same ASCII encoding applies.
            Write(data.ToString());
        }

        /// <summary>
        /// Writes a string of data to the write buffer.
        /// The string must already contain any required literal and terminating quote marks.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void Write(String data)
        {
            // Checked here so that the failure names this method's own parameter instead of
            // surfacing from inside the encoding call.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Encoding.ASCII replaces every character above U+007F with '?', so non-ASCII text
            // arrives altered. The bytes are added to the write buffer rather than sent straight
            // away.
            ReaderWriter.Write(Encoding.ASCII.GetBytes(data), false);
        }

        /// <summary>
        /// Writes a 64-bit signed integer to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void Write(Int64 data)
        {
            // The "@1" flag asks for a plain integer without a decimal point, the IEEE 488.2 NR1
            // form, and "d" makes the conversion signed.
            Printf("%@1d", data);
        }

        /// <summary>
        /// Writes a 64-bit unsigned integer to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void Write(UInt64 data)
        {
            // Same NR1 integer form as the Int64 overload, using the unsigned conversion "u".
            Printf("%@1u", data);
        }

        /// <summary>
        /// Writes a 64-bit floating-point value to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void Write(Double data)
        {
            // The "@2" flag selects fixed-point form, with a decimal point and no exponent, which
            // is the IEEE 488.2 NR2 form.
            Printf("%@2f", data);
        }

        /// <summary>
        /// Writes the termination character to the write buffer.
        /// </summary>
        public void WriteLine()
        {
            // Adds a single line-feed byte. Its flush argument is true, so the buffer is sent at
            // once; Write(string) passes false for ordinary text.
            ReaderWriter.Write((byte)'\n', true);
        }

        /// <summary>
        /// Writes a character string to the write buffer followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLine(char data)
        {
            // SyncRoot is held across both calls so that another thread's output cannot land
            // between the character and the line feed. Because the lock is re-entrant, the callees
            // can lock again on this thread.
            lock (ReaderWriter.SyncRoot)
            {
                Write(data);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a character string to the write buffer followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLine(String data)
        {
            // Checked before the lock, so a null argument fails without waiting on another thread
            // and before anything is buffered.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Keeps the text and its line feed next to each other in the write buffer, even when
            // other threads write on the same connection.
            lock (ReaderWriter.SyncRoot)
            {
                Write(data);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a 64-bit signed integer to the write buffer followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLine(Int64 data)
        {
            // Locked for the same reason as the string form. Write(Int64) formats through Printf,
            // which reaches the same reader-writer on this thread.
            lock (ReaderWriter.SyncRoot)
            {
                Write(data);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a 64-bit unsigned integer to the write buffer followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLine(UInt64 data)
        {
            // Same pairing for an unsigned value. If formatting throws, the line feed is never
            // written, because WriteLine comes second.
            lock (ReaderWriter.SyncRoot)
            {
                Write(data);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a 64-bit floating-point value to the write buffer followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLine(Double data)
        {
            // Same pairing for a double. Example: WriteLine(2.5) buffers the fixed-point text of
            // 2.5 and then '\n', with no other thread's data between them.
            lock (ReaderWriter.SyncRoot)
            {
                Write(data);
                WriteLine();
            }
        }

        #endregion

        #region WriteList Methods

        /// <summary>
        /// Writes a comma-separated list of unsigned 8-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteList(Byte[] data)
        {
            // A null array must be caught here, because data.Length below would otherwise throw
            // NullReferenceException before the ranged overload could report the argument.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Delegates with index 0 and the full length, so every element is written.
            WriteList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 8-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteList(Byte[] data, Int64 index, Int64 count)
        {
            // Validation runs before the array is pinned, so an out-of-range index or count throws
            // without touching the write buffer.
            ValidateArrayParametersForWrite(data, index, count);

            // A zero count returns before pinning, so nothing at all is written, not even an empty
            // list.
            if (count == 0)
            {
                return;
            }
            
            // fixed pins the array so the garbage collector cannot move it while FormattedWriter
            // reads through the raw pointer. The pin is released when the block exits.
            fixed (Byte* pData = data)
            {
                // pData + index advances by whole elements. "%@1,*u" prints count unsigned values
                // in integer form, separated by commas, and takes count from the argument after
                // the pointer. Example: {10, 20, 30} with index 1 and count 2 writes "20,30".
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*u", pData + index, count);
            }
        }

        /// <summary>
        /// Writes a comma-separated list of signed 8-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteList(SByte[] data)
        {
            // Null is checked here because data.Length is read before the ranged overload runs.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Writes the whole array, starting at element 0.
            WriteList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of signed 8-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteList(SByte[] data, Int64 index, Int64 count)
        {
            // Same index and count rules as every ranged WriteList overload.
            ValidateArrayParametersForWrite(data, index, count);

            // A zero count writes nothing; no separator or placeholder is produced.
            if (count == 0)
            {
                return;
            }
            
            // Pinned only for the duration of the PrintfArray call.
            fixed (SByte* pData = data)
            {
                // The "d" conversion prints each SByte as a signed integer. Example: {-1, 5, -128}
                // with index 0 and count 3 writes "-1,5,-128".
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*d", pData + index, count);
            }
        }

        /// <summary>
        /// Writes a comma-separated list of signed 16-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteList(Int16[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Full-array form of the Int16 list writer.
            WriteList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of signed 16-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteList(Int16[] data, Int64 index, Int64 count)
        {
            // Rejects an index outside the array or a count that overruns it.
            ValidateArrayParametersForWrite(data, index, count);

            // Zero elements means no output and no pinning.
            if (count == 0)
            {
                return;
            }
            
            // Pinning keeps the Int16 elements at a fixed address while they are formatted.
            fixed (Int16* pData = data)
            {
                // The "h" modifier makes the formatter step two bytes per element and print each
                // one as signed. Example: {-300, 7} writes "-300,7".
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*hd", pData + index, count);
            }
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 16-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteList(UInt16[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Full-array form of the UInt16 list writer.
            WriteList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 16-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteList(UInt16[] data, Int64 index, Int64 count)
        {
            // Same index and count preconditions as the other ranged list writers.
            ValidateArrayParametersForWrite(data, index, count);

            // Returns before pinning when there is nothing to write.
            if (count == 0)
            {
                return;
            }
            
            // The pin lasts only as long as this block.
            fixed (UInt16* pData = data)
            {
                // "hu" reads 16-bit elements as unsigned, so the value 65535 is written as
                // "65535".
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*hu", pData + index, count);
            }
        }

        /// <summary>
        /// Writes a comma-separated list of signed 32-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteList(Int32[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Full-array form of the Int32 list writer.
            WriteList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of signed 32-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteList(Int32[] data, Int64 index, Int64 count)
        {
            // Index and count are checked before any output is produced.
            ValidateArrayParametersForWrite(data, index, count);

            // A count of zero leaves the write buffer unchanged.
            if (count == 0)
            {
                return;
            }
            
            // Pinned so the pointer stays valid during formatting.
            fixed (Int32* pData = data)
            {
                // "l" means 32-bit elements in this format language. Example: {1, -2, 3} with
                // index 1 and count 2 writes "-2,3".
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*ld", pData + index, count);
            }
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 32-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteList(UInt32[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Full-array form of the UInt32 list writer.
            WriteList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 32-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteList(UInt32[] data, Int64 index, Int64 count)
        {
            // Same bounds rules; index + count may equal the array length but not exceed it.
            ValidateArrayParametersForWrite(data, index, count);

            // Empty ranges return without touching the write buffer.
            if (count == 0)
            {
                return;
            }
            
            // Pinning is scoped to the single PrintfArray call.
            fixed (UInt32* pData = data)
            {
                // "lu" prints 32-bit elements as unsigned, so 4294967295 stays positive.
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*lu", pData + index, count);
            }
        }

        /// <summary>
        /// Writes a comma-separated list of signed 64-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteList(Int64[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Full-array form of the Int64 list writer.
            WriteList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of signed 64-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteList(Int64[] data, Int64 index, Int64 count)
        {
            // Both offsets are Int64, matching the LongLength-based checks.
            ValidateArrayParametersForWrite(data, index, count);

            // Zero elements means no output.
            if (count == 0)
            {
                return;
            }
            
            // The pointer must stay fixed while FormattedWriter walks eight-byte elements.
            fixed (Int64* pData = data)
            {
                // "ll" marks 64-bit elements, which are printed signed in the same NR1 integer
                // form.
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*lld", pData + index, count);
            }
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 64-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteList(UInt64[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Full-array form of the UInt64 list writer.
            WriteList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 64-bit integers to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteList(UInt64[] data, Int64 index, Int64 count)
        {
            // Validated before pinning, like the other ranged overloads.
            ValidateArrayParametersForWrite(data, index, count);

            // A count of zero writes nothing.
            if (count == 0)
            {
                return;
            }
            
            // Pinned only while formatting.
            fixed (UInt64* pData = data)
            {
                // "llu" prints 64-bit elements as unsigned integers.
                FormattedWriter.PrintfArray(ReaderWriter, "%@1,*llu", pData + index, count);
            }
        }

        /// <summary>
        /// Writes a comma-separated list of 32-bit floating-point values to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteList(Single[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Full-array form of the Single list writer.
            WriteList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of 32-bit floating-point values to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteList(Single[] data, Int64 index, Int64 count)
        {
            // Index and count are checked as for the integer lists.
            ValidateArrayParametersForWrite(data, index, count);

            // Returns early for an empty range.
            if (count == 0)
            {
                return;
            }
            
            // Pinned for the duration of the call.
            fixed (Single* pData = data)
            {
                // "%@2,*f" writes each value in NR2 fixed-point form and has no size modifier. The
                // Single* overload of FormattedWriter.PrintfArray is what tells the formatter that
                // the elements are four bytes wide.
                FormattedWriter.PrintfArray(ReaderWriter, "%@2,*f", pData + index, count);
            }
        }

        /// <summary>
        /// Writes a comma-separated list of 64-bit floating-point values to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteList(Double[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Full-array form of the Double list writer.
            WriteList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of 64-bit floating-point values to the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteList(Double[] data, Int64 index, Int64 count)
        {
            // Same bounds rules as the Single overload.
            ValidateArrayParametersForWrite(data, index, count);

            // An empty range writes nothing.
            if (count == 0)
            {
                return;
            }
            
            // Pinned while FormattedWriter reads the eight-byte values.
            fixed (Double* pData = data)
            {
                // Uses the same format string as the Single overload. The element width comes from
                // the compiler picking the Double* overload of PrintfArray.
                FormattedWriter.PrintfArray(ReaderWriter, "%@2,*f", pData + index, count);
            }
        }

        #endregion

        #region WriteLineList Methods

        /// <summary>
        /// Writes a comma-separated list of unsigned 8-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLineList(Byte[] data)
        {
            // Null must be caught here, since data.Length is read to build the full range.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Sends the whole array as one line.
            WriteLineList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 8-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteLineList(Byte[] data, Int64 index, Int64 count)
        {
            // WriteList validates inside the lock, so if it throws, the line feed is never
            // written. A count of 0 on a non-empty array writes no values but still writes the
            // line feed, which produces an empty line.
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a comma-separated list of signed 8-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLineList(SByte[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Delegates with the full range of the SByte array.
            WriteLineList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of signed 8-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteLineList(SByte[] data, Int64 index, Int64 count)
        {
            // The list and its line feed are buffered under one lock so that no other thread's
            // output can separate them.
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a comma-separated list of signed 16-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLineList(Int16[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Delegates with the full range of the Int16 array.
            WriteLineList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of signed 16-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteLineList(Int16[] data, Int64 index, Int64 count)
        {
            // Locked so the list and the terminator stay next to each other; the callees lock
            // again re-entrantly.
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 16-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLineList(UInt16[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Delegates with the full range of the UInt16 array.
            WriteLineList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 16-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteLineList(UInt16[] data, Int64 index, Int64 count)
        {
            // The line feed follows only after WriteList has succeeded.
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a comma-separated list of signed 32-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLineList(Int32[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Delegates with the full range of the Int32 array.
            WriteLineList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of signed 32-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteLineList(Int32[] data, Int64 index, Int64 count)
        {
            // One lock covers both writes, so the line cannot be split by another thread.
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 32-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLineList(UInt32[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Delegates with the full range of the UInt32 array.
            WriteLineList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 32-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteLineList(UInt32[] data, Int64 index, Int64 count)
        {
            // The list and its terminator are buffered as a unit under SyncRoot.
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a comma-separated list of signed 64-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLineList(Int64[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Delegates with the full range of the Int64 array.
            WriteLineList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of signed 64-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteLineList(Int64[] data, Int64 index, Int64 count)
        {
            // If validation inside WriteList fails, nothing from this call is buffered.
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 64-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLineList(UInt64[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Delegates with the full range of the UInt64 array.
            WriteLineList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of unsigned 64-bit integers followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteLineList(UInt64[] data, Int64 index, Int64 count)
        {
            // Validated before the lock is taken, so bad arguments fail without waiting for
            // another thread's lock. WriteList checks again inside.
            ValidateArrayParametersForWrite(data, index, count);

            // Keeps the unsigned list and its line feed together in the write buffer.
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a comma-separated list of 32-bit floating-point values followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLineList(Single[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Delegates with the full range of the Single array.
            WriteLineList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of 32-bit floating-point values followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteLineList(Single[] data, Int64 index, Int64 count)
        {
            // Checked before locking, so an invalid range never blocks on SyncRoot.
            ValidateArrayParametersForWrite(data, index, count);

            // Buffers the fixed-point list and then the line feed as one unit.
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        /// <summary>
        /// Writes a comma-separated list of 64-bit floating-point values followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteLineList(Double[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Delegates with the full range of the Double array.
            WriteLineList(data, 0, data.Length);
        }

        /// <summary>
        /// Writes a comma-separated list of 64-bit floating-point values followed by the termination character.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteLineList(Double[] data, Int64 index, Int64 count)
        {
            // Validation happens inside WriteList under the lock. A failure there leaves no
            // partial line.
            lock (ReaderWriter.SyncRoot)
            {
                WriteList(data, index, count);
                WriteLine();
            }
        }

        #endregion

        #region WriteBinary Methods

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 8-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinary(Byte[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Writes the whole array as one block.
            WriteBinary(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 8-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteBinary(Byte[] data, Int64 index, Int64 count)
        {
            // Checked before the format is built, so a bad range throws
            // ArgumentOutOfRangeException even when BinaryEncoding is invalid.
            ValidateArrayParametersForWrite(data, index, count);

            // A zero count returns before the format is built, so nothing is written and an
            // unsupported BinaryEncoding does not throw for that call.
            if (count == 0)
            {
                return;
            }
            
            // Re-read on every call, so changing BinaryEncoding between writes changes how the
            // next block is framed. Byte yields "%*b" under DefiniteLengthBlockData, "%*B" under
            // IndefiniteLengthBlockData, "%*y" for raw big endian and "%*!oly" for raw little
            // endian.
            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(Byte));
            
            // Pinned so FormattedWriter can copy the bytes straight from the array.
            fixed (Byte* pData = data)
            {
                // Example: 5 elements starting at index 2 of a 10-byte array become one block
                // holding elements 2 through 6.
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 8-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinary(SByte[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Writes the whole array as one block.
            WriteBinary(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 8-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteBinary(SByte[] data, Int64 index, Int64 count)
        {
            // Same preconditions as the Byte block writer.
            ValidateArrayParametersForWrite(data, index, count);

            // Nothing is framed or written for a zero count.
            if (count == 0)
            {
                return;
            }
            
            // Same framing as Byte, since signed and unsigned 8-bit types share the empty size
            // modifier.
            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(SByte));

            // Pinned for the length of the copy.
            fixed (SByte* pData = data)
            {
                // The SByte* overload tells the formatter that the elements are signed bytes.
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 16-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinary(Int16[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Writes the whole array as one block.
            WriteBinary(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 16-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteBinary(Int16[] data, Int64 index, Int64 count)
        {
            // Range check before any format work.
            ValidateArrayParametersForWrite(data, index, count);

            // An empty range produces no block.
            if (count == 0)
            {
                return;
            }
            
            // Gives "%*hb" or "%*hB" with headers, and "%*hy" or "%*!olhy" raw. Raw byte order
            // example: 0x1234 goes out as 12 34 in big endian and 34 12 in little endian.
            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(Int16));

            // Pinned while the 16-bit values are encoded.
            fixed (Int16* pData = data)
            {
                // The count passed after the pointer is the element count, not the byte length.
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 16-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinary(UInt16[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Writes the whole array as one block.
            WriteBinary(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 16-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteBinary(UInt16[] data, Int64 index, Int64 count)
        {
            // Same preconditions as the other ranged block writers.
            ValidateArrayParametersForWrite(data, index, count);

            // Returns before building a format when there is nothing to send.
            if (count == 0)
            {
                return;
            }
            
            // Same formats as Int16, because signed and unsigned 16-bit types share "h".
            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(UInt16));

            // Pinned for the copy.
            fixed (UInt16* pData = data)
            {
                // The UInt16* overload keeps the elements unsigned.
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 32-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinary(Int32[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Writes the whole array as one block.
            WriteBinary(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 32-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteBinary(Int32[] data, Int64 index, Int64 count)
        {
            // Range check before any format work.
            ValidateArrayParametersForWrite(data, index, count);

            // An empty range writes nothing.
            if (count == 0)
            {
                return;
            }
            
            // Gives "%*lb" or "%*lB" with headers, and "%*ly" or "%*!olly" for raw encodings.
            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(Int32));

            // Pinned while four-byte elements are read.
            fixed (Int32* pData = data)
            {
                // Example: count 3 from index 0 sends three 32-bit values, which is 12 data bytes.
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 32-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinary(UInt32[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Writes the whole array as one block.
            WriteBinary(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 32-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteBinary(UInt32[] data, Int64 index, Int64 count)
        {
            // Same preconditions as Int32.
            ValidateArrayParametersForWrite(data, index, count);

            // Nothing is written for a zero count.
            if (count == 0)
            {
                return;
            }
            
            // Same "l" formats as Int32.
            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(UInt32));

            // Pinned for the copy.
            fixed (UInt32* pData = data)
            {
                // The UInt32* overload keeps the values unsigned.
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 64-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinary(Int64[] data)
        {
            // Checked even before null, so under a header encoding a null array throws
            // InvalidOperationException rather than ArgumentNullException. Only the raw encodings
            // accept 64-bit blocks.
            if (BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData || BinaryEncoding == BinaryEncoding.IndefiniteLengthBlockData)
            {
                throw new InvalidOperationException(Resources.BinaryBlockOfLongNotSupported);
            }

            // Reached only for raw encodings; guards the data.Length read below.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Writes the whole array as one raw block.
            WriteBinary(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 64-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteBinary(Int64[] data, Int64 index, Int64 count)
        {
            // Encoding is checked before the range, so a header encoding fails first whatever
            // index and count are.
            if (BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData || BinaryEncoding == BinaryEncoding.IndefiniteLengthBlockData)
            {
                throw new InvalidOperationException(Resources.BinaryBlockOfLongNotSupported);
            }

            // Range validation for the raw 64-bit path.
            ValidateArrayParametersForWrite(data, index, count);

            // An empty range returns before any format is built.
            if (count == 0)
            {
                return;
            }
            
            // Always a raw format here: "%*lly" for big endian or "%*!ollly" for little endian.
            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(Int64));

            // Pinned while eight-byte values are copied.
            fixed (Int64* pData = data)
            {
                // The count passed is the number of 64-bit elements.
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 64-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinary(UInt64[] data)
        {
            // Same encoding guard as the Int64 overload, ahead of the null check.
            if (BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData || BinaryEncoding == BinaryEncoding.IndefiniteLengthBlockData)
            {
                throw new InvalidOperationException(Resources.BinaryBlockOfLongNotSupported);
            }

            // Guards the data.Length read below.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Writes the whole array as one raw block.
            WriteBinary(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 64-bit integers.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteBinary(UInt64[] data, Int64 index, Int64 count)
        {
            // A header encoding is rejected before the arguments are looked at.
            if (BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData || BinaryEncoding == BinaryEncoding.IndefiniteLengthBlockData)
            {
                throw new InvalidOperationException(Resources.BinaryBlockOfLongNotSupported);
            }

            // Range validation for the raw unsigned 64-bit path.
            ValidateArrayParametersForWrite(data, index, count);

            // A zero count writes nothing.
            if (count == 0)
            {
                return;
            }
            
            // Produces the same raw "ll" formats as Int64.
            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(UInt64));

            // Pinned while the values are copied.
            fixed (UInt64* pData = data)
            {
                // The UInt64* overload carries the unsigned element type.
                FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as a string of 32-bit floating-point values.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinary(Single[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Writes the whole array as one block.
            WriteBinary(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as a string of 32-bit floating-point values.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteBinary(Single[] data, Int64 index, Int64 count)
        {
            // Range check before any format work.
            ValidateArrayParametersForWrite(data, index, count);

            // Nothing is written for an empty range.
            if (count == 0)
            {
                return;
            }
            
            // Gives "%*zb" or "%*zB" with headers, and the integer-width "%*ly" or "%*!olly" for
            // raw encodings.
            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(Single));

            // Pinned once here; the two branches below only differ in how the pointer is typed.
            fixed (Single* pData = data)
            {
                // Raw formats describe Single as a 32-bit integer, so the same pinned memory is
                // passed as UInt32* and the IEEE bit patterns go out unchanged. The index still
                // steps in four-byte elements because both types are four bytes wide.
                if (BinaryEncoding == BinaryEncoding.RawBigEndian || BinaryEncoding == BinaryEncoding.RawLittleEndian)
                {
                    FormattedWriter.PrintfArray(ReaderWriter, format, (UInt32*)pData + index, count);
                }
                else
                {
                    // Header formats keep the float letter z, so the Single pointer is passed as
                    // it is.
                    FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
                }
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as a string of 64-bit floating-point values.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinary(Double[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Writes the whole array as one block.
            WriteBinary(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as a string of 64-bit floating-point values.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public unsafe void WriteBinary(Double[] data, Int64 index, Int64 count)
        {
            // Range check before any format work.
            ValidateArrayParametersForWrite(data, index, count);

            // An empty range returns early.
            if (count == 0)
            {
                return;
            }
            
            // Gives "%*Zb" or "%*ZB" with headers, and "%*lly" or "%*!ollly" for raw encodings.
            string format = GetBinaryPrintfFormatStringFromCurrentBinaryEncoding(typeof(Double));

            // Pinned for both branches below.
            fixed (Double* pData = data)
            {
                // Raw formats describe Double as a 64-bit integer, so the memory is passed as
                // UInt64* and the bits are copied unchanged. Example: index 2 still points at the
                // third double, 16 bytes in.
                if (BinaryEncoding == BinaryEncoding.RawBigEndian || BinaryEncoding == BinaryEncoding.RawLittleEndian)
                {
                    FormattedWriter.PrintfArray(ReaderWriter, format, (UInt64*)pData + index, count);
                }
                else
                {
                    // Header formats use Z, so the Double pointer is passed as it is.
                    FormattedWriter.PrintfArray(ReaderWriter, format, pData + index, count);
                }
            }
        }

        #endregion

        #region WriteBinaryAndFlush Methods

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 8-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinaryAndFlush(Byte[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Sends the whole array and then flushes.
            WriteBinaryAndFlush(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 8-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteBinaryAndFlush(Byte[] data, Int64 index, Int64 count)
        {
            // The block write and the flush run under one lock, so no other thread can buffer data
            // between the block and the terminator. A zero count writes no block, but the flush
            // still runs.
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 8-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinaryAndFlush(SByte[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Whole array, then flush.
            WriteBinaryAndFlush(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 8-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteBinaryAndFlush(SByte[] data, Int64 index, Int64 count)
        {
            // FlushWrite(true) follows under the same lock, so the block is the last data before
            // the terminator.
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 16-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinaryAndFlush(Int16[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Whole array, then flush.
            WriteBinaryAndFlush(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 16-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteBinaryAndFlush(Int16[] data, Int64 index, Int64 count)
        {
            // If WriteBinary throws, the flush is skipped and earlier buffered data stays unsent.
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 16-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinaryAndFlush(UInt16[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Whole array, then flush.
            WriteBinaryAndFlush(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 16-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteBinaryAndFlush(UInt16[] data, Int64 index, Int64 count)
        {
            // Block and flush are kept together under SyncRoot.
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 32-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinaryAndFlush(Int32[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Whole array, then flush.
            WriteBinaryAndFlush(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 32-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteBinaryAndFlush(Int32[] data, Int64 index, Int64 count)
        {
            // The lock spans the write and the flush so the message goes out in one piece.
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 32-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinaryAndFlush(UInt32[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Whole array, then flush.
            WriteBinaryAndFlush(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 32-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteBinaryAndFlush(UInt32[] data, Int64 index, Int64 count)
        {
            // Same write-then-flush pairing as the other integer types.
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 64-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinaryAndFlush(Int64[] data)
        {
            // Unlike WriteBinary(Int64[]), this overload checks for null first. The BinaryEncoding
            // restriction is then enforced inside WriteBinary, under the lock.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Whole array, then flush; raw encodings only.
            WriteBinaryAndFlush(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of signed 64-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteBinaryAndFlush(Int64[] data, Int64 index, Int64 count)
        {
            // Under a header encoding WriteBinary throws before the flush, so nothing is sent by
            // this call.
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 64-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinaryAndFlush(UInt64[] data)
        {
            // Null is checked ahead of the encoding restriction that WriteBinary applies.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Whole array, then flush; raw encodings only.
            WriteBinaryAndFlush(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as an a string of unsigned 64-bit integers, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteBinaryAndFlush(UInt64[] data, Int64 index, Int64 count)
        {
            // The write and the flush share one lock; an encoding failure skips both.
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as a string of 32-bit floating-point values, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinaryAndFlush(Single[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Whole array, then flush.
            WriteBinaryAndFlush(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as a string of 32-bit floating-point values, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteBinaryAndFlush(Single[] data, Int64 index, Int64 count)
        {
            // The float block, reinterpreted for raw encodings inside WriteBinary, is flushed
            // under the same lock.
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Writes data to a block that is formatted as a string of 64-bit floating-point values, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        public void WriteBinaryAndFlush(Double[] data)
        {
            // Guards the data.Length read on the next line.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Whole array, then flush.
            WriteBinaryAndFlush(data, 0, data.Length);
        }

        /// <summary>
        /// Writes data to a block that is formatted as a string of 64-bit floating-point values, then sends any
        /// remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <param name="index">The zero-based index in data at which writing should begin.</param>
        /// <param name="count">The number of bytes to be written. This parameter specifies the number of elements, not the byte length of the buffer.</param>
        public void WriteBinaryAndFlush(Double[] data, Int64 index, Int64 count)
        {
            // Same pairing for eight-byte floats.
            lock (ReaderWriter.SyncRoot)
            {
                WriteBinary(data, index, count);
                ReaderWriter.FlushWrite(true);
            }
        }

        #endregion

        #region Read Methods

        /// <summary>
        /// Reads a character from the input buffer.
        /// </summary>
        /// <returns>The character read.</returns>
        public Char ReadChar()
        {
            // Read without a format string, so the character is returned exactly as buffered, with
            // no whitespace skipping.
            lock (ReaderWriter.SyncRoot)
            {
                // Called before the read, like the Scanf overloads.
                ReaderWriter.DiscardCachedException();
                bool endOfMessage;
                // The end-of-message flag is not used, so a character that ends a message is
                // returned like any other.
                return ReaderWriter.Read(out endOfMessage);
            }
        }

        /// <summary>
        /// Reads a character string from the device buffer.
        /// </summary>
        /// <returns>The string.</returns>
        public String ReadString()
        {
            string output;
            // Reads one token rather than a whole line; ReadLine explains how "%s" treats commas.
            Scanf("%s", out output);
            return output;
        }

        /// <summary>
        /// Reads a character string from the device buffer.
        /// </summary>
        /// <param name="count">The number of bytes that will be read.</param>
        /// <returns>The string.</returns>
        public String ReadString(Int32 count)
        {
            string output;
            // The count travels in the inputs array as the value that "#" refers to.
            Scanf("%#s", new Int64[] { count }, out output);
            return output;
        }

        /// <summary>
        /// Returns the contents of the next character string.
        /// </summary>
        /// <param name="data">The a object that is to receive the result.</param>
        /// <returns>The number of characters read.</returns>
        public Int32 ReadString(StringBuilder data)
        {
            // Checked first so that nothing is read from the device when the builder is missing.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            
            // Delegates to the plain "%s" read, so the same token rules apply.
            string tempStr = ReadString();
            data.Append(tempStr);
            // Returns only the length of the appended text, not the builder's total. Example: a
            // builder holding "ab" that receives "XYZ" ends as "abXYZ", and 3 is returned.
            return tempStr.Length;
        }

        /// <summary>
        /// Returns the contents of the next character string.
        /// </summary>
        /// <param name="data">The a object that is to receive the result.</param>
        /// <param name="count">The number of bytes that will be read.</param>
        /// <returns>The number of characters read.</returns>
        public Int32 ReadString(StringBuilder data, Int32 count)
        {
            // Checked before anything is read.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            
            string output;
            // Same counted "%#s" read as ReadString(Int32).
            Scanf("%#s", new Int64[] { count }, out output);
            data.Append(output);
            // The builder is appended to, never cleared, and the result counts only the new
            // characters.
            return output.Length;
        }

        /// <summary>
        /// Reads a 64-bit signed integer from the input buffer.
        /// </summary>
        /// <returns>The 64-bit signed integer.</returns>
        public Int64 ReadInt64()
        {
            // Leaves the rest of the line buffered; ReadLineInt64 is the variant that discards it.
            return ReadInteger<Int64>(false);
        }

        /// <summary>
        /// Reads a 64-bit unsigned integer from the input buffer.
        /// </summary>
        /// <returns>The 64-bit unsigned integer.</returns>
        public UInt64 ReadUInt64()
        {
            // Same as ReadInt64, with UInt64 as the parse target.
            return ReadInteger<UInt64>(false);
        }

        /// <summary>
        /// Reads a 64-bit floating-point value from the input buffer.
        /// </summary>
        /// <returns>The 64-bit floating-point value.</returns>
        public Double ReadDouble()
        {
            // Calls the private two-mode helper in its non-discarding mode.
            return ReadDouble(false);
        }

        /// <summary>
        /// Returns the contents of the next line.
        /// </summary>
        /// <returns>The contents of the next line.</returns>
        public String ReadLine()
        {
            // Note: Do not use "%s" here; it will ignore leading commas and terminate at the
            // next comma or newline, even if the comma appears inside an embedded string, e.g.:
            // Read("Hello, "", ""World""") will return two values, [Hello] and [World], instead
            // of the expected three, [Hello], ["], and [World].
            string output;
            Scanf("%T", out output);
            return output;
        }

        /// <summary>
        /// Returns the contents of the next line.
        /// </summary>
        /// <param name="data">The a object that is to receive the result.</param>
        /// <returns>The number of characters read.</returns>
        public int ReadLine(StringBuilder data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            
            // Reuses the "%T" read described in ReadLine.
            string tempStr = ReadLine();
            data.Append(tempStr);
            // Returns only the appended length. Example: an empty builder that receives "OK"
            // returns 2.
            return tempStr.Length;
        }

        /// <summary>
        /// Returns the contents of the next character.
        /// </summary>
        /// <returns>The character.</returns>
        public Char ReadLineChar()
        {
            char output;
            // Reads one character and then discards the rest of the line. Example: the line "ON"
            // returns 'O' and drops "N".
            Scanf("%c%*T", out output);
            return output;
        }

        /// <summary>
        /// Reads a 64-bit signed integer from the input buffer. This method then reads any unread data
        /// until it encounters a termination character.
        /// </summary>
        /// <returns>The 64-bit signed integer.</returns>
        public Int64 ReadLineInt64()
        {
            // Number followed by a discard of the rest of the line.
            return ReadInteger<Int64>(true);
        }

        /// <summary>
        /// Reads a 64-bit unsigned integer from the input buffer. This method then reads any unread data
        /// until it encounters a termination character.
        /// </summary>
        /// <returns>The 64-bit unsigned integer.</returns>
        public UInt64 ReadLineUInt64()
        {
            // Unsigned form of ReadLineInt64.
            return ReadInteger<UInt64>(true);
        }

        /// <summary>
        /// Reads a 64-bit floating-point value from the input buffer. This method then reads any unread data
        /// until it encounters a termination character.
        /// </summary>
        /// <returns>The 64-bit floating-point value.</returns>
        public Double ReadLineDouble()
        {
            // Double followed by a discard of the rest of the line.
            return ReadDouble(true);
        }

        #endregion

        #region ReadListOf Methods

        /// <summary>
        /// Returns a comma-separated list of unsigned 8-bit integers read from the input buffer.
        /// </summary>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>The array of unsigned 8-bit integers.</returns>
        public Byte[] ReadListOfByte(Int64 count)
        {
            Byte[] output;
            // The "#" takes the element count from the inputs array, so count sets the size of the
            // list. The "d" conversion serves every integer type because the target type comes
            // from the out parameter.
            Scanf("%,#d", new Int64[] { count }, out output);
            // The array is created by the parser; the caller does not supply it.
            return output;
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 8-bit integers read from the input buffer.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <param name="count">The number of bytes to be read.</param>
        /// <returns>The number of bytes read.</returns>
        public unsafe Int64 ReadListOfByte(Byte[] data, Int64 index, Int64 count)
        {
            // Checks that index and count fit the caller's array before anything is read.
            ValidateArrayParametersForRead(data, index, count);
            
            // Pinned so that FormattedReader can store elements through the raw pointer.
            fixed (Byte* pData = data)
            {
                // count goes into the params inputs array and elements are stored from data[index]
                // onward. Example: a length-8 array with index 2 and count 4 receives values in
                // data[2] to data[5].
                return ScanfArray("%,#d", pData + index, count);
            }
        }

        /// <summary>
        /// Returns a comma-separated list of signed 8-bit integers read from the input buffer.
        /// </summary>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>The array of signed 8-bit integers.</returns>
        public SByte[] ReadListOfSByte(Int64 count)
        {
            SByte[] output;
            // Same "%,#d" list read, with SByte as the target type.
            Scanf("%,#d", new Int64[] { count }, out output);
            // The returned array is created by the parser.
            return output;
        }

        /// <summary>
        /// Returns a comma-separated list of signed 8-bit integers read from the input buffer.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <param name="count">The number of bytes to be read.</param>
        /// <returns>The number of bytes read.</returns>
        public unsafe Int64 ReadListOfSByte(SByte[] data, Int64 index, Int64 count)
        {
            // Validation happens before anything is pinned or read.
            ValidateArrayParametersForRead(data, index, count);
            
            // Pinned for the duration of ScanfArray.
            fixed (SByte* pData = data)
            {
                // Values are stored from data[index] onward, up to count elements.
                return ScanfArray("%,#d", pData + index, count);
            }
        }

        /// <summary>
        /// Returns a comma-separated list of signed 16-bit integers read from the input buffer.
        /// </summary>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>The array of signed 16-bit integers.</returns>
        public Int16[] ReadListOfInt16(Int64 count)
        {
            Int16[] output;
            // Same list read, with 16-bit elements.
            Scanf("%,#d", new Int64[] { count }, out output);
            // The returned array is created by the parser.
            return output;
        }

        /// <summary>
        /// Returns a comma-separated list of signed 16-bit integers read from the input buffer.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <param name="count">The number of bytes to be read.</param>
        /// <returns>The number of bytes read.</returns>
        public unsafe Int64 ReadListOfInt16(Int16[] data, Int64 index, Int64 count)
        {
            // Index and count are checked against the Int16 array.
            ValidateArrayParametersForRead(data, index, count);
            
            // The pin keeps the pointer valid while values are stored.
            fixed (Int16* pData = data)
            {
                // pData + index skips index elements of two bytes each.
                return ScanfArray("%,#d", pData + index, count);
            }
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 16-bit integers read from the input buffer.
        /// </summary>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>The array of unsigned 16-bit integers.</returns>
        public UInt16[] ReadListOfUInt16(Int64 count)
        {
            UInt16[] output;
            // Still "d"; the UInt16 target type comes from the out parameter.
            Scanf("%,#d", new Int64[] { count }, out output);
            // The returned array is created by the parser.
            return output;
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 16-bit integers read from the input buffer.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <param name="count">The number of bytes to be read.</param>
        /// <returns>The number of bytes read.</returns>
        public unsafe Int64 ReadListOfUInt16(UInt16[] data, Int64 index, Int64 count)
        {
            // Same bounds rules as the other ranged readers.
            ValidateArrayParametersForRead(data, index, count);
            
            // Pinned while ScanfArray writes.
            fixed (UInt16* pData = data)
            {
                // Stores up to count unsigned 16-bit values.
                return ScanfArray("%,#d", pData + index, count);
            }
        }

        /// <summary>
        /// Returns a comma-separated list of signed 32-bit integers read from the input buffer.
        /// </summary>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>The array of signed 32-bit integers.</returns>
        public Int32[] ReadListOfInt32(Int64 count)
        {
            Int32[] output;
            // List read into a new Int32 array. Example: count 3 with input "4,-5,6" gives {4, -5,
            // 6}.
            Scanf("%,#d", new Int64[] { count }, out output);
            // The returned array is created by the parser.
            return output;
        }

        /// <summary>
        /// Returns a comma-separated list of signed 32-bit integers read from the input buffer.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <param name="count">The number of bytes to be read.</param>
        /// <returns>The number of bytes read.</returns>
        public unsafe Int64 ReadListOfInt32(Int32[] data, Int64 index, Int64 count)
        {
            // Bounds are checked before any device read.
            ValidateArrayParametersForRead(data, index, count);
            
            // Pinned for the store.
            fixed (Int32* pData = data)
            {
                // Stores from data[index] onward.
                return ScanfArray("%,#d", pData + index, count);
            }
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 32-bit integers read from the input buffer.
        /// </summary>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>The array of unsigned 32-bit integers.</returns>
        public UInt32[] ReadListOfUInt32(Int64 count)
        {
            UInt32[] output;
            // List read into a new UInt32 array.
            Scanf("%,#d", new Int64[] { count }, out output);
            // The returned array is created by the parser.
            return output;
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 32-bit integers read from the input buffer.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <param name="count">The number of bytes to be read.</param>
        /// <returns>The number of bytes read.</returns>
        public unsafe Int64 ReadListOfUInt32(UInt32[] data, Int64 index, Int64 count)
        {
            // Same bounds rules as the other ranged readers.
            ValidateArrayParametersForRead(data, index, count);
            
            // Pinned while values are written.
            fixed (UInt32* pData = data)
            {
                // Writes into the caller's array at the offset.
                return ScanfArray("%,#d", pData + index, count);
            }
        }

        /// <summary>
        /// Returns a comma-separated list of signed 64-bit integers read from the input buffer.
        /// </summary>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>The array of signed 64-bit integers.</returns>
        public Int64[] ReadListOfInt64(Int64 count)
        {
            Int64[] output;
            // List read into a new Int64 array.
            Scanf("%,#d", new Int64[] { count }, out output);
            // The returned array is created by the parser.
            return output;
        }

        /// <summary>
        /// Returns a comma-separated list of signed 64-bit integers read from the input buffer.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <param name="count">The number of bytes to be read.</param>
        /// <returns>The number of bytes read.</returns>
        public unsafe Int64 ReadListOfInt64(Int64[] data, Int64 index, Int64 count)
        {
            // Index and count are checked before reading.
            ValidateArrayParametersForRead(data, index, count);
            
            // Pinned for the store.
            fixed (Int64* pData = data)
            {
                // Each element advances eight bytes from pData + index.
                return ScanfArray("%,#d", pData + index, count);
            }
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 64-bit integers read from the input buffer.
        /// </summary>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>The array of unsigned 64-bit integers.</returns>
        public UInt64[] ReadListOfUInt64(Int64 count)
        {
            UInt64[] output;
            // List read into a new UInt64 array.
            Scanf("%,#d", new Int64[] { count }, out output);
            // The returned array is created by the parser.
            return output;
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 64-bit integers read from the input buffer.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <param name="count">The number of bytes to be read.</param>
        /// <returns>The number of bytes read.</returns>
        public unsafe Int64 ReadListOfUInt64(UInt64[] data, Int64 index, Int64 count)
        {
            // Same bounds rules as the other ranged readers.
            ValidateArrayParametersForRead(data, index, count);
            
            // Pinned while values are stored.
            fixed (UInt64* pData = data)
            {
                // Stores up to count unsigned 64-bit values.
                return ScanfArray("%,#d", pData + index, count);
            }
        }

        /// <summary>
        /// Returns a comma-separated list of 32-bit floating-point values read from the input buffer.
        /// </summary>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>The array of 32-bit floating-point values.</returns>
        public Single[] ReadListOfSingle(Int64 count)
        {
            Single[] output;
            // The "g" conversion accepts floating-point text in fixed or exponent form, with the
            // count again taken from inputs.
            Scanf("%,#g", new Int64[] { count }, out output);
            // The returned array is created by the parser.
            return output;
        }

        /// <summary>
        /// Returns a comma-separated list of 32-bit floating-point values read from the input buffer.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <param name="count">The number of bytes to be read.</param>
        /// <returns>The number of bytes read.</returns>
        public unsafe Int64 ReadListOfSingle(Single[] data, Int64 index, Int64 count)
        {
            // Bounds are checked before reading.
            ValidateArrayParametersForRead(data, index, count);
            
            // Pinned while floats are stored.
            fixed (Single* pData = data)
            {
                // The Single* overload decides the stored width; the format is the same as for
                // Double.
                return ScanfArray("%,#g", pData + index, count);
            }
        }

        /// <summary>
        /// Returns a comma-separated list of 64-bit floating-point values read from the input buffer.
        /// </summary>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>The array of 64-bit floating-point values.</returns>
        public Double[] ReadListOfDouble(Int64 count)
        {
            Double[] output;
            // Same "%,#g" list read, into Double.
            Scanf("%,#g", new Int64[] { count }, out output);
            // The returned array is created by the parser.
            return output;
        }

        /// <summary>
        /// Returns a comma-separated list of 64-bit floating-point values read from the input buffer.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <param name="count">The number of bytes to be read.</param>
        /// <returns>The number of bytes read.</returns>
        public unsafe Int64 ReadListOfDouble(Double[] data, Int64 index, Int64 count)
        {
            // Index and count are checked against the Double array.
            ValidateArrayParametersForRead(data, index, count);
            
            // Pinned for the store.
            fixed (Double* pData = data)
            {
                // Example: index 1 and count 2 on a length-4 array with input "0.5,1e-3" fills
                // data[1] = 0.5 and data[2] = 0.001.
                return ScanfArray("%,#g", pData + index, count);
            }
        }

        #endregion

        #region ReadLineListOf Methods

        /// <summary>
        /// Returns a comma-separated list of unsigned 8-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The number of elements in the returned array is the number of elements the connected
        /// instrument can return before the next termination character.
        /// </summary>
        /// <returns>The array of unsigned 8-bit integers.</returns>
        public Byte[] ReadLineListOfByte()
        {
            // Uses the unsigned "u" conversion and a list whose length is set by the data; the
            // rest of the line is then discarded.
            return ReadLineNumericList<Byte>('u', true);
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 8-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadLineListOfByte(Byte[] data, Int64 index)
        {
            // Only the index is checked; the capacity is whatever lies between index and the end
            // of the array.
            ValidateArrayParametersForRead(data, index);
            
            // Pinned before the lock so the pointer stays valid for everything inside it.
            fixed (Byte* pData = data)
            {
                // One lock covers the list read and the optional line discard, so no other thread
                // reads between them.
                lock (ReaderWriter.SyncRoot)
                {
                    // Capacity is data.Length - index. Example: a 10-element array with index 3
                    // accepts up to 7 values.
                    Int64 numElements = ScanfArray("%,#u", pData + index, data.Length - index);

                    // Discards the rest of the line only when unread bytes remain in the read
                    // buffer. When the list used up exactly what was buffered, no further read is
                    // made.
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        // The line text read here is not kept.
                        ReadLine();
                    }

                    // Returns the count from ScanfArray, not the array capacity.
                    return numElements;
                }
            }
        }

        /// <summary>
        /// Returns a comma-separated list of signed 8-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The number of elements in the returned array is the number of elements the connected
        /// instrument can return before the next termination character.
        /// </summary>
        /// <returns>The array of signed 8-bit integers.</returns>
        public SByte[] ReadLineListOfSByte()
        {
            // Signed "d" list conversion, then the rest of the line is discarded.
            return ReadLineNumericList<SByte>('d', true);
        }

        /// <summary>
        /// Returns a comma-separated list of signed 8-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadLineListOfSByte(SByte[] data, Int64 index)
        {
            // The index must fall inside the array; the capacity follows from it.
            ValidateArrayParametersForRead(data, index);
            
            // The pin covers the whole locked section.
            fixed (SByte* pData = data)
            {
                // The read and the trailing discard form one locked step.
                lock (ReaderWriter.SyncRoot)
                {
                    // Reads at most the space left after index.
                    Int64 numElements = ScanfArray("%,#d", pData + index, data.Length - index);

                    // The remainder of the line is consumed only if bytes are still buffered.
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        // Drops trailing characters on the line.
                        ReadLine();
                    }

                    // The number of elements actually stored.
                    return numElements;
                }
            }
        }

        /// <summary>
        /// Returns a comma-separated list of signed 16-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The number of elements in the returned array is the number of elements the connected
        /// instrument can return before the next termination character.
        /// </summary>
        /// <returns>The array of signed 16-bit integers.</returns>
        public Int16[] ReadLineListOfInt16()
        {
            // Signed "d" list conversion into a new Int16 array, then a line discard.
            return ReadLineNumericList<Int16>('d', true);
        }

        /// <summary>
        /// Returns a comma-separated list of signed 16-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadLineListOfInt16(Int16[] data, Int64 index)
        {
            // Checks index only; capacity = Length - index.
            ValidateArrayParametersForRead(data, index);
            
            // Pinned for the locked section.
            fixed (Int16* pData = data)
            {
                // Prevents another thread from reading between the list and the discard.
                lock (ReaderWriter.SyncRoot)
                {
                    // Up to the remaining capacity of two-byte elements.
                    Int64 numElements = ScanfArray("%,#d", pData + index, data.Length - index);

                    // Skips the discard when the buffer is already used up.
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        // Consumes the rest of the line.
                        ReadLine();
                    }

                    // The element count from ScanfArray.
                    return numElements;
                }
            }
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 16-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The number of elements in the returned array is the number of elements the connected
        /// instrument can return before the next termination character.
        /// </summary>
        /// <returns>The array of unsigned 16-bit integers.</returns>
        public UInt16[] ReadLineListOfUInt16()
        {
            // The list reader that returns an array uses 'd' here, while the array-filling
            // overload below uses "u".
            return ReadLineNumericList<UInt16>('d', true);
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 16-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadLineListOfUInt16(UInt16[] data, Int64 index)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);
            
            // Pinned for the locked section.
            fixed (UInt16* pData = data)
            {
                // Keeps the read and the discard together.
                lock (ReaderWriter.SyncRoot)
                {
                    // Unsigned "u" list conversion into the caller's UInt16 array.
                    Int64 numElements = ScanfArray("%,#u", pData + index, data.Length - index);

                    // Discards only if unread bytes remain.
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        // Consumes the rest of the line.
                        ReadLine();
                    }

                    // Returns the stored element count.
                    return numElements;
                }
            }
        }

        /// <summary>
        /// Returns a comma-separated list of signed 32-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The number of elements in the returned array is the number of elements the connected
        /// instrument can return before the next termination character.
        /// </summary>
        /// <returns>The array of signed 32-bit integers.</returns>
        public Int32[] ReadLineListOfInt32()
        {
            // Signed "d" list conversion into a new Int32 array, then a line discard.
            return ReadLineNumericList<Int32>('d', true);
        }

        /// <summary>
        /// Returns a comma-separated list of signed 32-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadLineListOfInt32(Int32[] data, Int64 index)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);
            
            // Pinned for the locked section.
            fixed (Int32* pData = data)
            {
                // Read and discard happen under one lock.
                lock (ReaderWriter.SyncRoot)
                {
                    // Example: a 4-element array with index 0 and input "1,2" stores two values
                    // and returns 2.
                    Int64 numElements = ScanfArray("%,#d", pData + index, data.Length - index);

                    // Skips the discard when nothing is left to read.
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        // Consumes the rest of the line.
                        ReadLine();
                    }

                    // The element count from ScanfArray.
                    return numElements;
                }
            }
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 32-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The number of elements in the returned array is the number of elements the connected
        /// instrument can return before the next termination character.
        /// </summary>
        /// <returns>The array of unsigned 32-bit integers.</returns>
        public UInt32[] ReadLineListOfUInt32()
        {
            // Signed "d" conversion with the UInt32 target type taken from T.
            return ReadLineNumericList<UInt32>('d', true);
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 32-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadLineListOfUInt32(UInt32[] data, Int64 index)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);
            
            // Pinned for the locked section.
            fixed (UInt32* pData = data)
            {
                // Read and discard happen under one lock.
                lock (ReaderWriter.SyncRoot)
                {
                    // Unsigned "u" conversion for the caller's array.
                    Int64 numElements = ScanfArray("%,#u", pData + index, data.Length - index);

                    // Skips the discard when the buffer is used up.
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        // Consumes the rest of the line.
                        ReadLine();
                    }

                    // Returns the stored count.
                    return numElements;
                }
            }
        }

        /// <summary>
        /// Returns a comma-separated list of signed 64-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The number of elements in the returned array is the number of elements the connected
        /// instrument can return before the next termination character.
        /// </summary>
        /// <returns>The array of signed 64-bit integers.</returns>
        public Int64[] ReadLineListOfInt64()
        {
            // Signed "d" list into a new Int64 array, then a line discard.
            return ReadLineNumericList<Int64>('d', true);
        }

        /// <summary>
        /// Returns a comma-separated list of signed 64-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadLineListOfInt64(Int64[] data, Int64 index)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);
            
            // Pinned for the locked section.
            fixed (Int64* pData = data)
            {
                // Read and discard happen under one lock.
                lock (ReaderWriter.SyncRoot)
                {
                    // Up to Length - index eight-byte elements.
                    Int64 numElements = ScanfArray("%,#d", pData + index, data.Length - index);

                    // Skips the discard when nothing remains buffered.
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        // Consumes the rest of the line.
                        ReadLine();
                    }

                    // The element count from ScanfArray.
                    return numElements;
                }
            }
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 64-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The number of elements in the returned array is the number of elements the connected
        /// instrument can return before the next termination character.
        /// </summary>
        /// <returns>The array of unsigned 64-bit integers.</returns>
        public UInt64[] ReadLineListOfUInt64()
        {
            // "d" list with the UInt64 target type taken from T.
            return ReadLineNumericList<UInt64>('d', true);
        }

        /// <summary>
        /// Returns a comma-separated list of unsigned 64-bit integers read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadLineListOfUInt64(UInt64[] data, Int64 index)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);
            
            // Pinned for the locked section.
            fixed (UInt64* pData = data)
            {
                // Read and discard happen under one lock.
                lock (ReaderWriter.SyncRoot)
                {
                    // Unsigned "u" conversion for the caller's array.
                    Int64 numElements = ScanfArray("%,#u", pData + index, data.Length - index);

                    // Skips the discard when the buffer is used up.
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        // Consumes the rest of the line.
                        ReadLine();
                    }

                    // Returns the stored count.
                    return numElements;
                }
            }
        }

        /// <summary>
        /// Returns a comma-separated list of 32-bit floating-point values read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The number of elements in the returned array is the number of elements the connected
        /// instrument can return before the next termination character.
        /// </summary>
        /// <returns>The array of 32-bit floating-point values.</returns>
        public Single[] ReadLineListOfSingle()
        {
            // Floating "g" list into a new Single array, then a line discard.
            return ReadLineNumericList<Single>('g', true);
        }

        /// <summary>
        /// Returns a comma-separated list of 32-bit floating-point values read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadLineListOfSingle(Single[] data, Int64 index)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);
            
            // Pinned for the locked section.
            fixed (Single* pData = data)
            {
                // Read and discard happen under one lock.
                lock (ReaderWriter.SyncRoot)
                {
                    // Floating "g" conversion stored as four-byte floats.
                    Int64 numElements = ScanfArray("%,#g", pData + index, data.Length - index);

                    // Skips the discard when nothing remains.
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        // Consumes the rest of the line.
                        ReadLine();
                    }

                    // The element count from ScanfArray.
                    return numElements;
                }
            }
        }

        /// <summary>
        /// Returns a comma-separated list of 64-bit floating-point values read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The number of elements in the returned array is the number of elements the connected
        /// instrument can return before the next termination character.
        /// </summary>
        /// <returns>The array of 64-bit floating-point values.</returns>
        public Double[] ReadLineListOfDouble()
        {
            // Floating "g" list into a new Double array, then a line discard.
            return ReadLineNumericList<Double>('g', true);
        }

        /// <summary>
        /// Returns a comma-separated list of 64-bit floating-point values read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The string that is to receive the result.</param>
        /// <param name="index">The index in the data string at which storing begins.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadLineListOfDouble(Double[] data, Int64 index)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);
            
            // Pinned for the locked section.
            fixed (Double* pData = data)
            {
                // Read and discard happen under one lock.
                lock (ReaderWriter.SyncRoot)
                {
                    // Example: a 3-element array with index 1 and input "2.5" stores data[1] = 2.5
                    // and returns 1.
                    Int64 numElements = ScanfArray("%,#g", pData + index, data.Length - index);

                    // Skips the discard when the buffer is used up.
                    if (ReaderWriter.ReadPosition < ReaderWriter.ReadLength)
                    {
                        // Consumes the rest of the line.
                        ReadLine();
                    }

                    // Returns the stored count.
                    return numElements;
                }
            }
        }

        #endregion

        #region ReadBinaryBlockOf Methods

        /// <summary>
        /// Returns an unsigned 8-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>A array of unsigned 8-bit integers.</returns>
        public Byte[] ReadBinaryBlockOfByte()
        {
            // Does not seek; the block is expected to start at the current read position.
            return ReadBinaryBlockOfByte(false);
        }

        /// <summary>
        /// Returns an unsigned 8-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>A array of unsigned 8-bit integers.</returns>
        public Byte[] ReadBinaryBlockOfByte(bool seekToBlock)
        {
            // flush is false, so any data after the block stays buffered for the next read.
            return ReadBinaryBlock<Byte>(seekToBlock, false);
        }

        /// <summary>
        /// Reading block of unsigned 8-bit integers into specified array.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Number of elements to read from instrument into array.</param>
        /// <returns>Total number of bytes read.</returns>
        public Int64 ReadBinaryBlockOfByte(Byte[] data, Int64 index, Int64 count)
        {
            // Delegates to the four-argument overload with seeking turned off.
            return ReadBinaryBlockOfByte(data, index, count, false);
        }

        /// <summary>
        /// Reading block of unsigned 8-bit integers into specified array.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Maximum number of elements to read from instrument into array.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadBinaryBlockOfByte(Byte[] data, Int64 index, Int64 count, bool seekToBlock)
        {
            return ReadBinaryBlockInto(data, index, count, seekToBlock, (format, pData) => FormattedReader.ScanfArray(ReaderWriter, format, pData, count));
        }

        /// <summary>
        /// Returns an unsigned 8-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>The array of unsigned 8-bit integers.</returns>
        public Byte[] ReadLineBinaryBlockOfByte()
        {
            // Does not seek, but the data after the block is discarded.
            return ReadLineBinaryBlockOfByte(false);
        }

        /// <summary>
        /// Returns an unsigned 8-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The array of unsigned 8-bit integers.</returns>
        public Byte[] ReadLineBinaryBlockOfByte(bool seekToBlock)
        {
            // flush is true, so under DefiniteLengthBlockData the data after the definite-length block is
            // consumed.
            return ReadBinaryBlock<Byte>(seekToBlock, true);
        }

        /// <summary>
        /// Reading block of unsigned 8-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfByte(Byte[] data, Int64 index)
        {
            // Array-filling form without seeking.
            return ReadLineBinaryBlockOfByte(data, index, false);
        }

        /// <summary>
        /// Reading block of unsigned 8-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfByte(Byte[] data, Int64 index, bool seekToBlock)
        {
            // Only the index is checked; the capacity passed on is Length - index.
            ValidateArrayParametersForRead(data, index);

            // The block read and the trailer skip share one lock, so no other thread can read
            // between them.
            lock (ReaderWriter.SyncRoot)
            {
                // Reads into the caller's array with capacity data.Length - index. Example: a
                // 100-byte array with index 10 leaves room for 90 elements.
                Int64 elementsRead = ReadBinaryBlockOfByte(data, index, data.Length - index, seekToBlock);
                // Runs after the block and acts only under DefiniteLengthBlockData; it uses the Scanf
                // variant that skips DiscardCachedException.
                SkipUntilEndIfDefiniteLengthBlock();
                // Returns what the block read reported, not the number of bytes skipped
                // afterwards.
                return elementsRead;
            }
        }

        /// <summary>
        /// Returns a signed 8-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>A array of signed 8-bit integers.</returns>
        public SByte[] ReadBinaryBlockOfSByte()
        {
            // Non-seeking form that returns a new array.
            return ReadBinaryBlockOfSByte(false);
        }

        /// <summary>
        /// Returns a signed 8-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>A array of signed 8-bit integers.</returns>
        public SByte[] ReadBinaryBlockOfSByte(bool seekToBlock)
        {
            // No trailer discard; the data after the block stays buffered.
            return ReadBinaryBlock<SByte>(seekToBlock, false);
        }

        /// <summary>
        /// Reading block of signed 8-bit integers into specified array.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Number of elements to read from instrument into array.</param>
        /// <returns>Total number of bytes read.</returns>
        public Int64 ReadBinaryBlockOfSByte(SByte[] data, Int64 index, Int64 count)
        {
            // Delegates with seeking turned off.
            return ReadBinaryBlockOfSByte(data, index, count, false);
        }

        /// <summary>
        /// Reading block of signed 8-bit integers into specified array.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Maximum number of elements to read from instrument into array.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadBinaryBlockOfSByte(SByte[] data, Int64 index, Int64 count, bool seekToBlock)
        {
            return ReadBinaryBlockInto(data, index, count, seekToBlock, (format, pData) => FormattedReader.ScanfArray(ReaderWriter, format, pData, count));
        }

        /// <summary>
        /// Returns a signed 8-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>The array of signed 8-bit integers.</returns>
        public SByte[] ReadLineBinaryBlockOfSByte()
        {
            // Non-seeking form with the trailer discarded.
            return ReadLineBinaryBlockOfSByte(false);
        }

        /// <summary>
        /// Returns a signed 8-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The array of signed 8-bit integers.</returns>
        public SByte[] ReadLineBinaryBlockOfSByte(bool seekToBlock)
        {
            // Discards the data after the block under DefiniteLengthBlockData.
            return ReadBinaryBlock<SByte>(seekToBlock, true);
        }

        /// <summary>
        /// Reading block of signed 8-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfSByte(SByte[] data, Int64 index)
        {
            // Array-filling form without seeking.
            return ReadLineBinaryBlockOfSByte(data, index, false);
        }

        /// <summary>
        /// Reading block of signed 8-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfSByte(SByte[] data, Int64 index, bool seekToBlock)
        {
            // Index-only validation; the capacity follows from it.
            ValidateArrayParametersForRead(data, index);

            // One lock covers the block and the trailer skip.
            lock (ReaderWriter.SyncRoot)
            {
                // Fills from data[index] up to the end of the array.
                Int64 elementsRead = ReadBinaryBlockOfSByte(data, index, data.Length - index, seekToBlock);
                // Consumes the data after a definite-length block.
                SkipUntilEndIfDefiniteLengthBlock();
                // The count reported by the block read.
                return elementsRead;
            }
        }

        /// <summary>
        /// Returns a signed 16-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>A array of signed 16-bit integers.</returns>
        public Int16[] ReadBinaryBlockOfInt16()
        {
            // Non-seeking form that returns a new array.
            return ReadBinaryBlockOfInt16(false);
        }

        /// <summary>
        /// Returns a signed 16-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>A array of signed 16-bit integers.</returns>
        public Int16[] ReadBinaryBlockOfInt16(bool seekToBlock)
        {
            // Leaves the data after the block buffered; the format is "%hb", "%hB" or a raw
            // "h...y" form.
            return ReadBinaryBlock<Int16>(seekToBlock, false);
        }

        /// <summary>
        /// Reading block of signed 16-bit integers into specified array.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Number of elements to read from instrument into array.</param>
        /// <returns>Total number of bytes read.</returns>
        public Int64 ReadBinaryBlockOfInt16(Int16[] data, Int64 index, Int64 count)
        {
            // Delegates with seeking turned off.
            return ReadBinaryBlockOfInt16(data, index, count, false);
        }

        /// <summary>
        /// Reading block of signed 16-bit integers into specified array.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Maximum number of elements to read from instrument into array.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadBinaryBlockOfInt16(Int16[] data, Int64 index, Int64 count, bool seekToBlock)
        {
            return ReadBinaryBlockInto(data, index, count, seekToBlock, (format, pData) => FormattedReader.ScanfArray(ReaderWriter, format, pData, count));
        }

        /// <summary>
        /// Returns a signed 16-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>The array of signed 16-bit integers.</returns>
        public Int16[] ReadLineBinaryBlockOfInt16()
        {
            // Non-seeking form with the trailer discarded.
            return ReadLineBinaryBlockOfInt16(false);
        }

        /// <summary>
        /// Returns a signed 16-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The array of signed 16-bit integers.</returns>
        public Int16[] ReadLineBinaryBlockOfInt16(bool seekToBlock)
        {
            // Reads the 16-bit block and then discards the trailer under DefiniteLengthBlockData.
            return ReadBinaryBlock<Int16>(seekToBlock, true);
        }

        /// <summary>
        /// Reading block of signed 16-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfInt16(Int16[] data, Int64 index)
        {
            // Array-filling form without seeking.
            return ReadLineBinaryBlockOfInt16(data, index, false);
        }

        /// <summary>
        /// Reading block of signed 16-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfInt16(Int16[] data, Int64 index, bool seekToBlock)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);

            // One lock covers the block and the trailer skip.
            lock (ReaderWriter.SyncRoot)
            {
                // Capacity counted in elements, not bytes.
                Int64 elementsRead = ReadBinaryBlockOfInt16(data, index, data.Length - index, seekToBlock);
                // Trailer skip for definite-length blocks.
                SkipUntilEndIfDefiniteLengthBlock();
                // Element count from the block read.
                return elementsRead;
            }
        }

        /// <summary>
        /// Returns a unsigned 16-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>A array of unsigned 16-bit integers.</returns>
        public UInt16[] ReadBinaryBlockOfUInt16()
        {
            // Non-seeking form that returns a new array.
            return ReadBinaryBlockOfUInt16(false);
        }

        /// <summary>
        /// Returns a unsigned 16-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>A array of unsigned 16-bit integers.</returns>
        public UInt16[] ReadBinaryBlockOfUInt16(bool seekToBlock)
        {
            // Same 16-bit formats as Int16, with an unsigned target.
            return ReadBinaryBlock<UInt16>(seekToBlock, false);
        }

        /// <summary>
        /// Reading block of unsigned 16-bit integers into specified array.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Number of elements to read from instrument into array.</param>
        /// <returns>Total number of bytes read.</returns>
        public Int64 ReadBinaryBlockOfUInt16(UInt16[] data, Int64 index, Int64 count)
        {
            // Delegates with seeking turned off.
            return ReadBinaryBlockOfUInt16(data, index, count, false);
        }

        /// <summary>
        /// Reading block of unsigned 16-bit integers into specified array.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Maximum number of elements to read from instrument into array.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadBinaryBlockOfUInt16(UInt16[] data, Int64 index, Int64 count, bool seekToBlock)
        {
            return ReadBinaryBlockInto(data, index, count, seekToBlock, (format, pData) => FormattedReader.ScanfArray(ReaderWriter, format, pData, count));
        }

        /// <summary>
        /// Returns a unsigned 16-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>The array of unsigned 16-bit integers.</returns>
        public UInt16[] ReadLineBinaryBlockOfUInt16()
        {
            // Non-seeking form with the trailer discarded.
            return ReadLineBinaryBlockOfUInt16(false);
        }

        /// <summary>
        /// Returns a unsigned 16-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The array of unsigned 16-bit integers.</returns>
        public UInt16[] ReadLineBinaryBlockOfUInt16(bool seekToBlock)
        {
            // Block read plus trailer discard.
            return ReadBinaryBlock<UInt16>(seekToBlock, true);
        }

        /// <summary>
        /// Reading block of unsigned 16-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfUInt16(UInt16[] data, Int64 index)
        {
            // Array-filling form without seeking.
            return ReadLineBinaryBlockOfUInt16(data, index, false);
        }

        /// <summary>
        /// Reading block of unsigned 16-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfUInt16(UInt16[] data, Int64 index, bool seekToBlock)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);

            // One lock covers the block and the trailer skip.
            lock (ReaderWriter.SyncRoot)
            {
                // Fills up to the end of the array.
                Int64 elementsRead = ReadBinaryBlockOfUInt16(data, index, data.Length - index, seekToBlock);
                // Trailer skip for definite-length blocks.
                SkipUntilEndIfDefiniteLengthBlock();
                // Element count from the block read.
                return elementsRead;
            }
        }

        /// <summary>
        /// Returns a signed 32-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>A array of signed 32-bit integers.</returns>
        public Int32[] ReadBinaryBlockOfInt32()
        {
            // Non-seeking form that returns a new array.
            return ReadBinaryBlockOfInt32(false);
        }

        /// <summary>
        /// Returns a signed 32-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>A array of signed 32-bit integers.</returns>
        public Int32[] ReadBinaryBlockOfInt32(bool seekToBlock)
        {
            // 32-bit block, "%lb" or "%lB" with headers and "%ly" or "%!olly" raw; no trailer
            // discard.
            return ReadBinaryBlock<Int32>(seekToBlock, false);
        }

        /// <summary>
        /// Reading block of signed 32-bit integers into specified array.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Number of elements to read from instrument into array.</param>
        /// <returns>Total number of bytes read.</returns>
        public Int64 ReadBinaryBlockOfInt32(Int32[] data, Int64 index, Int64 count)
        {
            // Delegates with seeking turned off.
            return ReadBinaryBlockOfInt32(data, index, count, false);
        }

        /// <summary>
        /// Reading block of signed 32-bit integers into specified array.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Maximum number of elements to read from instrument into array.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadBinaryBlockOfInt32(Int32[] data, Int64 index, Int64 count, bool seekToBlock)
        {
            return ReadBinaryBlockInto(data, index, count, seekToBlock, (format, pData) => FormattedReader.ScanfArray(ReaderWriter, format, pData, count));
        }

        /// <summary>
        /// Returns a signed 32-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>The array of signed 32-bit integers.</returns>
        public Int32[] ReadLineBinaryBlockOfInt32()
        {
            // Non-seeking form with the trailer discarded.
            return ReadLineBinaryBlockOfInt32(false);
        }

        /// <summary>
        /// Returns a signed 32-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The array of signed 32-bit integers.</returns>
        public Int32[] ReadLineBinaryBlockOfInt32(bool seekToBlock)
        {
            // Block read plus trailer discard.
            return ReadBinaryBlock<Int32>(seekToBlock, true);
        }

        /// <summary>
        /// Reading block of signed 32-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfInt32(Int32[] data, Int64 index)
        {
            // Array-filling form without seeking.
            return ReadLineBinaryBlockOfInt32(data, index, false);
        }

        /// <summary>
        /// Reading block of signed 32-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfInt32(Int32[] data, Int64 index, bool seekToBlock)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);

            // One lock covers the block and the trailer skip.
            lock (ReaderWriter.SyncRoot)
            {
                // Capacity data.Length - index, in 32-bit elements.
                Int64 elementsRead = ReadBinaryBlockOfInt32(data, index, data.Length - index, seekToBlock);
                // Trailer skip for definite-length blocks.
                SkipUntilEndIfDefiniteLengthBlock();
                // Element count from the block read.
                return elementsRead;
            }
        }

        /// <summary>
        /// Returns a unsigned 32-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>A array of unsigned 32-bit integers.</returns>
        public UInt32[] ReadBinaryBlockOfUInt32()
        {
            // Non-seeking form that returns a new array.
            return ReadBinaryBlockOfUInt32(false);
        }

        /// <summary>
        /// Returns a unsigned 32-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>A array of unsigned 32-bit integers.</returns>
        public UInt32[] ReadBinaryBlockOfUInt32(bool seekToBlock)
        {
            // Same 32-bit formats as Int32, with an unsigned target.
            return ReadBinaryBlock<UInt32>(seekToBlock, false);
        }

        /// <summary>
        /// Reading block of unsigned 32-bit integers into specified array.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Number of elements to read from instrument into array.</param>
        /// <returns>Total number of bytes read.</returns>
        public Int64 ReadBinaryBlockOfUInt32(UInt32[] data, Int64 index, Int64 count)
        {
            // Delegates with seeking turned off.
            return ReadBinaryBlockOfUInt32(data, index, count, false);
        }

        /// <summary>
        /// Reading block of unsigned 32-bit integers into specified array.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Maximum number of elements to read from instrument into array.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadBinaryBlockOfUInt32(UInt32[] data, Int64 index, Int64 count, bool seekToBlock)
        {
            return ReadBinaryBlockInto(data, index, count, seekToBlock, (format, pData) => FormattedReader.ScanfArray(ReaderWriter, format, pData, count));
        }

        /// <summary>
        /// Returns a unsigned 32-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>The array of unsigned 32-bit integers.</returns>
        public UInt32[] ReadLineBinaryBlockOfUInt32()
        {
            // Non-seeking form with the trailer discarded.
            return ReadLineBinaryBlockOfUInt32(false);
        }

        /// <summary>
        /// Returns a unsigned 32-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The array of unsigned 32-bit integers.</returns>
        public UInt32[] ReadLineBinaryBlockOfUInt32(bool seekToBlock)
        {
            // Block read plus trailer discard.
            return ReadBinaryBlock<UInt32>(seekToBlock, true);
        }

        /// <summary>
        /// Reading block of unsigned 32-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfUInt32(UInt32[] data, Int64 index)
        {
            // Array-filling form without seeking.
            return ReadLineBinaryBlockOfUInt32(data, index, false);
        }

        /// <summary>
        /// Reading block of unsigned 32-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfUInt32(UInt32[] data, Int64 index, bool seekToBlock)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);

            // One lock covers the block and the trailer skip.
            lock (ReaderWriter.SyncRoot)
            {
                // Fills up to the end of the array.
                Int64 elementsRead = ReadBinaryBlockOfUInt32(data, index, data.Length - index, seekToBlock);
                // Trailer skip for definite-length blocks.
                SkipUntilEndIfDefiniteLengthBlock();
                // Element count from the block read.
                return elementsRead;
            }
        }

        /// <summary>
        /// Returns a signed 64-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>A array of signed 64-bit integers.</returns>
        public Int64[] ReadBinaryBlockOfInt64()
        {
            // Non-seeking form that returns a new array; usable only with raw encodings.
            return ReadBinaryBlockOfInt64(false);
        }

        /// <summary>
        /// Returns a signed 64-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>A array of signed 64-bit integers.</returns>
        public Int64[] ReadBinaryBlockOfInt64(bool seekToBlock)
        {
            // Under DefiniteLengthBlockData or IndefiniteLengthBlockData the format builder throws before
            // any input is read.
            return ReadBinaryBlock<Int64>(seekToBlock, false);
        }

        /// <summary>
        /// Reading block of signed 64-bit integers into specified array.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Number of elements to read from instrument into array.</param>
        /// <returns>Total number of bytes read.</returns>
        public Int64 ReadBinaryBlockOfInt64(Int64[] data, Int64 index, Int64 count)
        {
            // Delegates with seeking turned off.
            return ReadBinaryBlockOfInt64(data, index, count, false);
        }

        /// <summary>
        /// Reading block of signed 64-bit integers into specified array.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Maximum number of elements to read from instrument into array.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadBinaryBlockOfInt64(Int64[] data, Int64 index, Int64 count, bool seekToBlock)
        {
            return ReadBinaryBlockInto(data, index, count, seekToBlock, (format, pData) => FormattedReader.ScanfArray(ReaderWriter, format, pData, count));
        }

        /// <summary>
        /// Returns a signed 64-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>The array of signed 64-bit integers.</returns>
        public Int64[] ReadLineBinaryBlockOfInt64()
        {
            // Non-seeking form with the trailer discarded.
            return ReadLineBinaryBlockOfInt64(false);
        }

        /// <summary>
        /// Returns a signed 64-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The array of signed 64-bit integers.</returns>
        public Int64[] ReadLineBinaryBlockOfInt64(bool seekToBlock)
        {
            // With a raw encoding the seek and the trailer skip both do nothing, so this reads the
            // block alone.
            return ReadBinaryBlock<Int64>(seekToBlock, true);
        }

        /// <summary>
        /// Reading block of signed 64-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfInt64(Int64[] data, Int64 index)
        {
            // Array-filling form without seeking.
            return ReadLineBinaryBlockOfInt64(data, index, false);
        }

        /// <summary>
        /// Reading block of signed 64-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfInt64(Int64[] data, Int64 index, bool seekToBlock)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);

            // One lock covers the block and the trailer skip.
            lock (ReaderWriter.SyncRoot)
            {
                // Capacity in eight-byte elements.
                Int64 elementsRead = ReadBinaryBlockOfInt64(data, index, data.Length - index, seekToBlock);
                // Acts only under DefiniteLengthBlockData.
                SkipUntilEndIfDefiniteLengthBlock();
                // Element count from the block read.
                return elementsRead;
            }
        }

        /// <summary>
        /// Returns a unsigned 64-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>A array of unsigned 64-bit integers.</returns>
        public UInt64[] ReadBinaryBlockOfUInt64()
        {
            // Non-seeking form that returns a new array; usable only with raw encodings.
            return ReadBinaryBlockOfUInt64(false);
        }

        /// <summary>
        /// Returns a unsigned 64-bit integer array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>A array of unsigned 64-bit integers.</returns>
        public UInt64[] ReadBinaryBlockOfUInt64(bool seekToBlock)
        {
            // Header encodings throw in the format builder; raw ones read "%lly" or "%!ollly".
            return ReadBinaryBlock<UInt64>(seekToBlock, false);
        }

        /// <summary>
        /// Reading block of unsigned 64-bit integers into specified array.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Number of elements to read from instrument into array.</param>
        /// <returns>Total number of bytes read.</returns>
        public Int64 ReadBinaryBlockOfUInt64(UInt64[] data, Int64 index, Int64 count)
        {
            // Delegates with seeking turned off.
            return ReadBinaryBlockOfUInt64(data, index, count, false);
        }

        /// <summary>
        /// Reading block of unsigned 64-bit integers into specified array.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Maximum number of elements to read from instrument into array.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadBinaryBlockOfUInt64(UInt64[] data, Int64 index, Int64 count, bool seekToBlock)
        {
            return ReadBinaryBlockInto(data, index, count, seekToBlock, (format, pData) => FormattedReader.ScanfArray(ReaderWriter, format, pData, count));
        }

        /// <summary>
        /// Returns a unsigned 64-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>The array of unsigned 64-bit integers.</returns>
        public UInt64[] ReadLineBinaryBlockOfUInt64()
        {
            // Non-seeking form with the trailer discarded.
            return ReadLineBinaryBlockOfUInt64(false);
        }

        /// <summary>
        /// Returns a unsigned 64-bit integer array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The array of unsigned 64-bit integers.</returns>
        public UInt64[] ReadLineBinaryBlockOfUInt64(bool seekToBlock)
        {
            // Block read plus trailer discard.
            return ReadBinaryBlock<UInt64>(seekToBlock, true);
        }

        /// <summary>
        /// Reading block of unsigned 64-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfUInt64(UInt64[] data, Int64 index)
        {
            // Array-filling form without seeking.
            return ReadLineBinaryBlockOfUInt64(data, index, false);
        }

        /// <summary>
        /// Reading block of unsigned 64-bit integers into specified array. Then reads any unread data until it encounters a termination character.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfUInt64(UInt64[] data, Int64 index, bool seekToBlock)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);

            // One lock covers the block and the trailer skip.
            lock (ReaderWriter.SyncRoot)
            {
                // Fills up to the end of the array.
                Int64 elementsRead = ReadBinaryBlockOfUInt64(data, index, data.Length - index, seekToBlock);
                // Trailer skip for definite-length blocks.
                SkipUntilEndIfDefiniteLengthBlock();
                // Element count from the block read.
                return elementsRead;
            }
        }

        /// <summary>
        /// Returns a 32-bit floating-point value array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>A array of 32-bit floating-point values.</returns>
        public Single[] ReadBinaryBlockOfSingle()
        {
            // Non-seeking form that returns a new array.
            return ReadBinaryBlockOfSingle(false);
        }

        /// <summary>
        /// Returns a 32-bit floating-point value array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>A array of 32-bit floating-point values.</returns>
        public Single[] ReadBinaryBlockOfSingle(bool seekToBlock)
        {
            // Float block, "%zb" or "%zB" with headers and the integer-width "%ly" or "%!olly"
            // raw.
            return ReadBinaryBlock<Single>(seekToBlock, false);
        }

        /// <summary>
        /// Reading block of 32-bit floating point values into specified array.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Number of elements to read from instrument into array.</param>
        /// <returns>Total number of bytes read.</returns>
        public Int64 ReadBinaryBlockOfSingle(Single[] data, Int64 index, Int64 count)
        {
            // Delegates with seeking turned off.
            return ReadBinaryBlockOfSingle(data, index, count, false);
        }

        /// <summary>
        /// Reading block of 32-bit floating-point values into specified array.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Maximum number of elements to read from instrument into array.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadBinaryBlockOfSingle(Single[] data, Int64 index, Int64 count, bool seekToBlock)
        {
            // Raw formats describe Single as an integer of the same width, as in WriteBinary.
            return ReadBinaryBlockInto(data, index, count, seekToBlock, (format, pData) =>
                (BinaryEncoding == BinaryEncoding.RawBigEndian || BinaryEncoding == BinaryEncoding.RawLittleEndian) ?
                FormattedReader.ScanfArray(ReaderWriter, format, (UInt32*)pData, count) :
                FormattedReader.ScanfArray(ReaderWriter, format, pData, count));
        }

        /// <summary>
        /// Returns a 32-bit floating-point value array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>The array of 32-bit floating-point values.</returns>
        public Single[] ReadLineBinaryBlockOfSingle()
        {
            // Non-seeking form with the trailer discarded.
            return ReadLineBinaryBlockOfSingle(false);
        }

        /// <summary>
        /// Returns a 32-bit floating-point value array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The array of 32-bit floating-point values.</returns>
        public Single[] ReadLineBinaryBlockOfSingle(bool seekToBlock)
        {
            // Block read plus trailer discard.
            return ReadBinaryBlock<Single>(seekToBlock, true);
        }

        /// <summary>
        /// Reading block of 32-bit floating point values into specified array. Then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfSingle(Single[] data, Int64 index)
        {
            // Array-filling form without seeking.
            return ReadLineBinaryBlockOfSingle(data, index, false);
        }

        /// <summary>
        /// Reading block of 32-bit floating point values into specified array. Then reads any unread data until it encounters a termination character.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfSingle(Single[] data, Int64 index, bool seekToBlock)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);

            // One lock covers the block and the trailer skip.
            lock (ReaderWriter.SyncRoot)
            {
                // Capacity in four-byte floats.
                Int64 elementsRead = ReadBinaryBlockOfSingle(data, index, data.Length - index, seekToBlock);
                // Trailer skip for definite-length blocks.
                SkipUntilEndIfDefiniteLengthBlock();
                // Element count from the block read.
                return elementsRead;
            }
        }

        /// <summary>
        /// Returns a 64-bit floating-point value array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>A array of 64-bit floating-point values.</returns>
        public Double[] ReadBinaryBlockOfDouble()
        {
            // Non-seeking form that returns a new array.
            return ReadBinaryBlockOfDouble(false);
        }

        /// <summary>
        /// Returns a 64-bit floating-point value array of the block read from the input buffer.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>A array of 64-bit floating-point values.</returns>
        public Double[] ReadBinaryBlockOfDouble(bool seekToBlock)
        {
            // Double block, "%Zb" or "%ZB" with headers and "%lly" or "%!ollly" raw.
            return ReadBinaryBlock<Double>(seekToBlock, false);
        }

        /// <summary>
        /// Reading block of 64-bit floating point values into specified array.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Number of elements to read from instrument into array.</param>
        /// <returns>Total number of bytes read.</returns>
        public Int64 ReadBinaryBlockOfDouble(Double[] data, Int64 index, Int64 count)
        {
            // Delegates with seeking turned off.
            return ReadBinaryBlockOfDouble(data, index, count, false);
        }

        /// <summary>
        /// Reading block of 64-bit floating-point values into specified array.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">Array in which to place block of data read from instrument.</param>
        /// <param name="index">Index at which to start placing data in array.</param>
        /// <param name="count">Maximum number of elements to read from instrument into array.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of elements read.</returns>
        public unsafe Int64 ReadBinaryBlockOfDouble(Double[] data, Int64 index, Int64 count, bool seekToBlock)
        {
            // Raw formats describe Double as an integer of the same width, as in WriteBinary.
            return ReadBinaryBlockInto(data, index, count, seekToBlock, (format, pData) =>
                (BinaryEncoding == BinaryEncoding.RawBigEndian || BinaryEncoding == BinaryEncoding.RawLittleEndian) ?
                FormattedReader.ScanfArray(ReaderWriter, format, (UInt64*)pData, count) :
                FormattedReader.ScanfArray(ReaderWriter, format, pData, count));
        }

        /// <summary>
        /// Returns a 64-bit floating-point value array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// </summary>
        /// <returns>The array of 64-bit floating-point values.</returns>
        public Double[] ReadLineBinaryBlockOfDouble()
        {
            // Non-seeking form with the trailer discarded.
            return ReadLineBinaryBlockOfDouble(false);
        }

        /// <summary>
        /// Returns a 64-bit floating-point value array of the block read from the input buffer. This method
        /// then reads any unread data until it encounters a termination character.
        /// The property <see cref="BinaryEncoding"/> determines the order of transfer and if the block header is expected to be in form '#' and CH
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The array of 64-bit floating-point values.</returns>
        public Double[] ReadLineBinaryBlockOfDouble(bool seekToBlock)
        {
            // Block read plus trailer discard.
            return ReadBinaryBlock<Double>(seekToBlock, true);
        }

        /// <summary>
        /// Reading block of 64-bit floating point values into specified array. Then reads any unread data until it encounters a termination character.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfDouble(Double[] data, Int64 index)
        {
            // Array-filling form without seeking.
            return ReadLineBinaryBlockOfDouble(data, index, false);
        }

        /// <summary>
        /// Reading block of 64-bit floating point values into specified array. Then reads any unread data until it encounters a termination character.
        /// If <paramref name="seekToBlock"/> is <c>true</c> then extraneous data is removed until finding the size header.
        /// </summary>
        /// <param name="data">The array that is to receive the data.</param>
        /// <param name="index">The index in the data array at which storing begins.</param>
        /// <param name="seekToBlock">Indicates whether the call should discard data until a '#' is read, then return to the block size calculations.</param>
        /// <returns>The number of items read.</returns>
        public Int64 ReadLineBinaryBlockOfDouble(Double[] data, Int64 index, bool seekToBlock)
        {
            // Index-only validation.
            ValidateArrayParametersForRead(data, index);

            // One lock covers the block and the trailer skip.
            lock (ReaderWriter.SyncRoot)
            {
                // Capacity in eight-byte doubles.
                Int64 elementsRead = ReadBinaryBlockOfDouble(data, index, data.Length - index, seekToBlock);
                // Trailer skip for definite-length blocks.
                SkipUntilEndIfDefiniteLengthBlock();
                // Element count from the block read.
                return elementsRead;
            }
        }

        #endregion

        #region Miscellaneous Read Methods

        /// <summary>
        /// Returns a string of characters read from the input buffer while the characters read match the specified <paramref name="characters"/> parameter.
        /// </summary>
        /// <param name="characters">The string of characters to match.</param>
        /// <returns>Characters that match the specified string.</returns>
        public string ReadWhileMatch(string characters)
        {
            // Checked before locking, so a null set fails without reading anything.
            if (characters == null)
            {
                throw new ArgumentNullException("characters");
            }

            // Held for the whole scan so that the characters matched come from one uninterrupted
            // stretch of input.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                StringBuilder builder = new StringBuilder();
                bool endOfMessage;

                // Example: with characters "0123456789" and input "123V", the result is "123" and
                // 'V' is put back for the next read.
                do
                {
                    char chr = ReaderWriter.Read(out endOfMessage);

                    // Membership is tested with IndexOf, so the order of characters in the set
                    // does not matter and duplicates are harmless.
                    if (characters.IndexOf(chr) >= 0)
                    {
                        builder.Append(chr);
                    }
                    else
                    {
                        // The first non-matching character is returned to the buffer rather than
                        // lost.
                        ReaderWriter.UnreadByte();
                        break;
                    }
                }
                while (!endOfMessage);

                // An empty string means the very first character did not match. A match that ends
                // the message stops the loop with that character included.
                return builder.ToString();
            }
        }

        /// <summary>
        /// Returns a string of characters read from the input buffer until encountering the specified <paramref name="ch"/> parameter.
        /// </summary>
        /// <param name="ch">The character value that specifies when to end reading from the input buffer.</param>
        /// <returns>Characters received until encountering the specified <paramref name="ch"/>.</returns>
        public string ReadUntilMatch(Char ch)
        {
            // Held for the whole scan so that no other thread takes characters in the middle of
            // it.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                StringBuilder builder = new StringBuilder();
                bool endOfMessage;

                // Example: for ch ';' and input "ab;cd", the result is "ab", the ';' is consumed
                // and the next read starts at 'c'.
                do
                {
                    char chr = ReaderWriter.Read(out endOfMessage);

                    // The matching character is consumed but not appended.
                    if (chr == ch)
                    {
                        break;
                    }

                    // If the message ends without a match, every character read so far, including
                    // the last one, is returned.
                    builder.Append(chr);
                }
                while (!endOfMessage);

                return builder.ToString();
            }
        }

        /// <summary>
        /// Returns a string of characters read from the input buffer until encountering one of the specified <paramref name="characters"/>..
        /// </summary>
        /// <param name="characters">The characters to match.</param>
        /// <param name="discardMatch">Indicates whether to discard the specified characters.</param>
        /// <returns>Characters received until encountering one of the specified <paramref name="characters"/>.</returns>
        public string ReadUntilMatch(string characters, bool discardMatch)
        {
            // Checked before locking.
            if (characters == null)
            {
                throw new ArgumentNullException("characters");
            }

            // One lock covers the whole scan.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                StringBuilder builder = new StringBuilder();
                bool endOfMessage;

                // Example: for characters ",;" and input "12,34", the result is "12". With
                // discardMatch the ',' is consumed; without it, the next read starts at ','.
                do
                {
                    char chr = ReaderWriter.Read(out endOfMessage);

                    // IndexOf of -1 means the character is not in the stop set, so it is kept.
                    if (characters.IndexOf(chr) == -1)
                    {
                        builder.Append(chr);
                    }
                    else
                    {
                        // true consumes the stop character.
                        if (discardMatch == true)
                        {
                            break;
                        }
                        else
                        {
                            // false returns the stop character to the buffer for the next read.
                            ReaderWriter.UnreadByte();
                            break;
                        }
                    }
                }
                while (!endOfMessage);

                // If the message ends with no stop character, all characters read are returned.
                return builder.ToString();
            }
        }

        /// <summary>
        /// Returns the rest of the input buffer data as a string.
        /// </summary>
        /// <returns>The string of the rest of the input buffer data.</returns>
        public string ReadUntilEnd()
        {
            string output;
            // "%t" reads everything that remains, up to the end of the message.
            Scanf("%t", out output);
            return output;
        }

        /// <summary>
        /// Discards the specified number of 8-bit bytes from the input buffer.
        /// </summary>
        /// <param name="count">The number of 8-bit bytes to read from the input buffer.</param>
        public void Skip(Int64 count)
        {
            // Zero or negative counts return without reading anything.
            if (count <= 0)
            {
                return;
            }
            
            string output;
            // "*" suppresses storing and "#" takes the count from inputs. Example: Skip(3) on
            // "ABCDEF" leaves "DEF" to be read.
            Scanf("%*#c", new Int64[] { count }, out output);
        }

        /// <summary>
        /// Discards any unread data from the input buffer until encountering a termination character.
        /// </summary>
        public void SkipUntilEnd()
        {
            string output;
            // The same "%t" scan as ReadUntilEnd, with the text thrown away.
            Scanf("%t", out output);
        }

        private void SkipUntilEndIfDefiniteLengthBlock()
        {
            // If block is of the form #ddddddddDATADATADATARECORDED
            // there may not be a removable end character.
            // Under any other encoding the method does nothing.
            if (BinaryEncoding == BinaryEncoding.DefiniteLengthBlockData)
            {
                string output;
                // Uses the variant that skips DiscardCachedException, because it runs as the tail
                // of a block read that has already called it.
                ScanfNoDiscardException("%t", out output);
            }
        }

        /// <summary>
        /// Reads enough data to match the fixed-length string of data and then discards it.
        /// </summary>
        /// <param name="data">The string of data to be read and discarded.</param>
        public void SkipString(string data)
        {
            // Null or empty input returns without reading, since there is nothing to match.
            if (String.IsNullOrEmpty(data))
            {
                return;
            }

            string output;
            // data is passed as the format string itself, so its characters are matched as format
            // text and the parsed result is discarded.
            Scanf(data, out output);
        }

        #endregion

        #region Printf Methods

        /// <summary>
        /// Sends the data to the write buffer exactly as it is.
        /// </summary>
        /// <param name="data">The data to be passed to the device.</param>
        public void Printf(string data)
        {
            // Delegates with an empty argument array, so the text goes through the same formatter
            // as a formatted call.
            Printf(data, new object[0]);
        }

        /// <summary>
        /// Sends the data to the write buffer exactly as it is, with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="args">The arguments with which to format the data.</param>
        public void Printf(string format, params object[] args)
        {
            // Only buffers the output; use PrintfAndFlush to send it along with the terminator.
            FormattedWriter.Printf(TypeFormatter, ReaderWriter, format, args);
        }

        /// <summary>
        /// Sends the data to the write buffer exactly as it is, then sends any remaining data out of the write buffer.
        /// </summary>
        /// <param name="data">The data to be passed to the device.</param>
        public void PrintfAndFlush(string data)
        {
            // Delegates with an empty argument array.
            PrintfAndFlush(data, new object[0]);
        }

        /// <summary>
        /// Sends the data to the write buffer exactly as it is, with any formatting applied, then sends any remaining data out of the write buffer.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="args">The arguments with which to format the data.</param>
        public void PrintfAndFlush(string format, params object[] args)
        {
            // Formatting and flushing share one lock, so another thread's output cannot be sent
            // between them.
            lock (ReaderWriter.SyncRoot)
            {
                // A formatting exception leaves the flush below unrun.
                FormattedWriter.Printf(TypeFormatter, ReaderWriter, format, args);
                // Always true here, so the terminator follows the formatted text.
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Sends a byte array to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">An unsigned eight-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArray(string format, Byte* pArray, params Int64[] inputs)
        {
            // No argument checks here; the caller must pin the array and supply counts that match
            // the format.
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">A signed eight-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArray(string format, SByte* pArray, params Int64[] inputs)
        {
            // Forwards the SByte pointer; the format alone decides how many elements are read.
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">A signed 16-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArray(string format, Int16* pArray, params Int64[] inputs)
        {
            // Forwards the Int16 pointer; the format must describe two-byte elements.
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">An unsigned 16-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArray(string format, UInt16* pArray, params Int64[] inputs)
        {
            // Forwards the UInt16 pointer to FormattedWriter.
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">A signed 32-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArray(string format, Int32* pArray, params Int64[] inputs)
        {
            // Forwards the Int32 pointer; TypeFormatter is not involved on this path.
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">An unsigned 32-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArray(string format, UInt32* pArray, params Int64[] inputs)
        {
            // Forwards the UInt32 pointer to FormattedWriter.
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">A signed 64-bit integer array unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArray(string format, Int64* pArray, params Int64[] inputs)
        {
            // Forwards the Int64 pointer to FormattedWriter.
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">An unsigned 64-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArray(string format, UInt64* pArray, params Int64[] inputs)
        {
            // Forwards the UInt64 pointer to FormattedWriter.
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">A single-float array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArray(string format, Single* pArray, params Int64[] inputs)
        {
            // Forwards the Single pointer; a raw float format needs a UInt32 view, as WriteBinary
            // uses.
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">A double-float array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArray(string format, Double* pArray, params Int64[] inputs)
        {
            // Forwards the Double pointer to FormattedWriter.
            FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">An unsigned eight-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArrayAndFlush(string format, Byte* pArray, params Int64[] inputs)
        {
            // The array output and the flush are atomic with respect to other threads.
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                // Sends the buffered data with the terminator.
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">A signed eight-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArrayAndFlush(string format, SByte* pArray, params Int64[] inputs)
        {
            // Same locked write-then-flush for SByte data.
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">A signed 16-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArrayAndFlush(string format, Int16* pArray, params Int64[] inputs)
        {
            // Same locked write-then-flush for Int16 data.
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">An unsigned 16-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArrayAndFlush(string format, UInt16* pArray, params Int64[] inputs)
        {
            // Same locked write-then-flush for UInt16 data.
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">A signed 32-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArrayAndFlush(string format, Int32* pArray, params Int64[] inputs)
        {
            // Same locked write-then-flush for Int32 data.
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">An unsigned 32-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArrayAndFlush(string format, UInt32* pArray, params Int64[] inputs)
        {
            // Same locked write-then-flush for UInt32 data.
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">A signed 64-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArrayAndFlush(string format, Int64* pArray, params Int64[] inputs)
        {
            // Same locked write-then-flush for Int64 data.
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">An unsigned 64-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArrayAndFlush(string format, UInt64* pArray, params Int64[] inputs)
        {
            // Same locked write-then-flush for UInt64 data.
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">A single-float array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArrayAndFlush(string format, Single* pArray, params Int64[] inputs)
        {
            // Same locked write-then-flush for Single data.
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }

        /// <summary>
        /// Sends the actual data to the write buffer with any formatting applied.
        /// </summary>
        /// <param name="format">The data to be passed to the device.</param>
        /// <param name="pArray">A double-float array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">The number of formattable items to be written in <paramref name="pArray"/>.</param>
        public unsafe void PrintfArrayAndFlush(string format, Double* pArray, params Int64[] inputs)
        {
            // Same locked write-then-flush for Double data.
            lock (ReaderWriter.SyncRoot)
            {
                FormattedWriter.PrintfArray(ReaderWriter, format, pArray, inputs);
                ReaderWriter.FlushWrite(true);
            }
        }
        #endregion

        #region Scanf Methods

        /// <summary>
        /// Internal Scanf that neither takes SyncRoot nor calls DiscardCachedException. Callers
        /// must already hold the lock, as ReadBinaryBlock and the ReadLine block readers do.
        /// </summary>
        private void ScanfNoDiscardException<T>(string format, out T output)
        {
            FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output);
        }

        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// </summary>
        /// <typeparam name="T">Data type of the first parameter (from 'format') to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="output">The first variable to be scanned in.</param>
        public void Scanf<T>(string format, out T output)
        {
            // Each public Scanf takes SyncRoot for itself, so a format with several conversions is
            // parsed from one uninterrupted stretch of input.
            lock (ReaderWriter.SyncRoot)
            {
                // Called before every public parse.
                ReaderWriter.DiscardCachedException();
                // The only public overload that uses the single-output FormattedReader.Scanf; the
                // others go through the seven-output form.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output);
            }
        }
        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// </summary>
        /// <typeparam name="T1">Data type of the first parameter (from 'format') to be read.</typeparam>
        /// <typeparam name="T2">Data type of the second parameter to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="output1">The first variable to be scanned in.</param>
        /// <param name="output2">The second variable to be scanned in.</param>
        public void Scanf<T1, T2>(string format, out T1 output1, out T2 output2)
        {
            // Same locking and DiscardCachedException sequence as the single-output overload.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // Fills the unused output slots of the seven-output reader. Its value is never
                // read back.
                DummyOutput dummyOut;
                // Example: Scanf<int, double>("%d,%e", out a, out b) on "5,2.5" sets a = 5 and b =
                // 2.5, and the five DummyOutput slots receive nothing of use.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output1, out output2, out dummyOut, out dummyOut, out dummyOut, out dummyOut, out dummyOut);
            }
        }
        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// </summary>
        /// <typeparam name="T1">Data type of the first parameter (from 'format') to be read.</typeparam>
        /// <typeparam name="T2">Data type of the second parameter to be read.</typeparam>
        /// <typeparam name="T3">Data type of the third parameter to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="output1">The first variable to be scanned in.</param>
        /// <param name="output2">The second variable to be scanned in.</param>
        /// <param name="output3">The third variable to be scanned in.</param>
        public void Scanf<T1, T2, T3>(string format, out T1 output1, out T2 output2, out T3 output3)
        {
            // Three outputs, padded to seven.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummyOut;
                // Four DummyOutput placeholders fill slots four to seven.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output1, out output2, out output3, out dummyOut, out dummyOut, out dummyOut, out dummyOut);
            }
        }
        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// </summary>
        /// <typeparam name="T1">Data type of the first parameter (from 'format') to be read.</typeparam>
        /// <typeparam name="T2">Data type of the second parameter to be read.</typeparam>
        /// <typeparam name="T3">Data type of the third parameter to be read.</typeparam>
        /// <typeparam name="T4">Data type of the fourth parameter to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="output1">The first variable to be scanned in.</param>
        /// <param name="output2">The second variable to be scanned in.</param>
        /// <param name="output3">The third variable to be scanned in.</param>
        /// <param name="output4">The fourth variable to be scanned in.</param>
        public void Scanf<T1, T2, T3, T4>(string format, out T1 output1, out T2 output2, out T3 output3, out T4 output4)
        {
            // Four outputs, padded to seven.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummyOut;
                // Three placeholders fill the remaining slots.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output1, out output2, out output3, out output4, out dummyOut, out dummyOut, out dummyOut);
            }
        }
        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// </summary>
        /// <typeparam name="T1">Data type of the first parameter (from 'format') to be read.</typeparam>
        /// <typeparam name="T2">Data type of the second parameter to be read.</typeparam>
        /// <typeparam name="T3">Data type of the third parameter to be read.</typeparam>
        /// <typeparam name="T4">Data type of the fourth parameter to be read.</typeparam>
        /// <typeparam name="T5">Data type of the fifth parameter to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="output1">The first variable to be scanned in.</param>
        /// <param name="output2">The second variable to be scanned in.</param>
        /// <param name="output3">The third variable to be scanned in.</param>
        /// <param name="output4">The fourth variable to be scanned in.</param>
        /// <param name="output5">The fifth variable to be scanned in.</param>
        public void Scanf<T1, T2, T3, T4, T5>(string format, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5)
        {
            // Five outputs, padded to seven.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummyOut;
                // Two placeholders remain.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output1, out output2, out output3, out output4, out output5, out dummyOut, out dummyOut);
            }
        }
        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// </summary>
        /// <typeparam name="T1">Data type of the first parameter (from 'format') to be read.</typeparam>
        /// <typeparam name="T2">Data type of the second parameter to be read.</typeparam>
        /// <typeparam name="T3">Data type of the third parameter to be read.</typeparam>
        /// <typeparam name="T4">Data type of the fourth parameter to be read.</typeparam>
        /// <typeparam name="T5">Data type of the fifth parameter to be read.</typeparam>
        /// <typeparam name="T6">Data type of the sixth parameter to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="output1">The first variable to be scanned in.</param>
        /// <param name="output2">The second variable to be scanned in.</param>
        /// <param name="output3">The third variable to be scanned in.</param>
        /// <param name="output4">The fourth variable to be scanned in.</param>
        /// <param name="output5">The fifth variable to be scanned in.</param>
        /// <param name="output6">The sixth variable to be scanned in.</param>
        public void Scanf<T1, T2, T3, T4, T5, T6>(string format, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5, out T6 output6)
        {
            // Six outputs, padded to seven.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummyOut;
                // One placeholder remains.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output1, out output2, out output3, out output4, out output5, out output6, out dummyOut);
            }
        }
        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// </summary>
        /// <typeparam name="T1">Data type of the first parameter (from 'format') to be read.</typeparam>
        /// <typeparam name="T2">Data type of the second parameter to be read.</typeparam>
        /// <typeparam name="T3">Data type of the third parameter to be read.</typeparam>
        /// <typeparam name="T4">Data type of the fourth parameter to be read.</typeparam>
        /// <typeparam name="T5">Data type of the fifth parameter to be read.</typeparam>
        /// <typeparam name="T6">Data type of the sixth parameter to be read.</typeparam>
        /// <typeparam name="T7">Data type of the seventh parameter to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="output1">The first variable to be scanned in.</param>
        /// <param name="output2">The second variable to be scanned in.</param>
        /// <param name="output3">The third variable to be scanned in.</param>
        /// <param name="output4">The fourth variable to be scanned in.</param>
        /// <param name="output5">The fifth variable to be scanned in.</param>
        /// <param name="output6">The sixth variable to be scanned in.</param>
        /// <param name="output7">The seventh variable to be scanned in.</param>
        public void Scanf<T1, T2, T3, T4, T5, T6, T7>(string format, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5, out T6 output6, out T7 output7)
        {
            // Seven outputs fill every slot, so no placeholder is needed. A format with more
            // conversions cannot be served by a single call.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // Passes null for inputs, like every overload without an inputs parameter.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, null, out output1, out output2, out output3, out output4, out output5, out output6, out output7);
            }
        }
        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// For strings and for reading data into fixed-length array buffers.
        /// </summary>
        /// <typeparam name="T">Data type of the first parameter to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="inputs">For strings, the number of characters for the array. For non-string types, the index of the beginning element of the array.</param>
        /// <param name="output">The variable to be scanned in.</param>
        public void Scanf<T>(string format, Int64[] inputs, out T output)
        {
            // Variant that passes inputs through for formats using "#", such as "%#s" or "%,#d".
            lock (ReaderWriter.SyncRoot)
            {
                // Called before the parse, like the other public overloads.
                ReaderWriter.DiscardCachedException();
                DummyOutput dummyOut;
                // inputs supplies the counts that the "#" conversions consume. Example: "%#s" with
                // {5} limits the string to a length of 5.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output, out dummyOut, out dummyOut, out dummyOut, out dummyOut, out dummyOut, out dummyOut);
            }
        }
        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// For strings and for reading data into fixed-length array buffers.
        /// </summary>
        /// <typeparam name="T1">Data type of the first parameter to be read.</typeparam>
        /// <typeparam name="T2">Data type of the second parameter to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="inputs">For strings, the number of characters for the array. For non-string types, the index of the beginning element of the array.</param>
        /// <param name="output1">The first variable to be scanned in.</param>
        /// <param name="output2">The second variable to be scanned in.</param>
        public void Scanf<T1, T2>(string format, Int64[] inputs, out T1 output1, out T2 output2)
        {
            // Two outputs with inputs, padded to seven.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummyOut;
                // Five placeholders fill the unused slots.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output1, out output2, out dummyOut, out dummyOut, out dummyOut, out dummyOut, out dummyOut);
            }
        }
        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// For strings and for reading data into fixed-length array buffers.
        /// </summary>
        /// <typeparam name="T1">Data type of the first parameter to be read.</typeparam>
        /// <typeparam name="T2">Data type of the second parameter to be read.</typeparam>
        /// <typeparam name="T3">Data type of the third parameter to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="inputs">For strings, the number of characters for the array. For non-string types, the index of the beginning element of the array.</param>
        /// <param name="output1">The first variable to be scanned in.</param>
        /// <param name="output2">The second variable to be scanned in.</param>
        /// <param name="output3">The third variable to be scanned in.</param>
        public void Scanf<T1, T2, T3>(string format, Int64[] inputs, out T1 output1, out T2 output2, out T3 output3)
        {
            // Three outputs with inputs, padded to seven.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummyOut;
                // Four placeholders fill the unused slots.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output1, out output2, out output3, out dummyOut, out dummyOut, out dummyOut, out dummyOut);
            }
        }
        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// For strings and for reading data into fixed-length array buffers.
        /// </summary>
        /// <typeparam name="T1">Data type of the first parameter to be read.</typeparam>
        /// <typeparam name="T2">Data type of the second parameter to be read.</typeparam>
        /// <typeparam name="T3">Data type of the third parameter to be read.</typeparam>
        /// <typeparam name="T4">Data type of the fourth parameter to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="inputs">For strings, the number of characters for the array. For non-string types, the index of the beginning element of the array.</param>
        /// <param name="output1">The first variable to be scanned in.</param>
        /// <param name="output2">The second variable to be scanned in.</param>
        /// <param name="output3">The third variable to be scanned in.</param>
        /// <param name="output4">The fourth variable to be scanned in.</param>
        public void Scanf<T1, T2, T3, T4>(string format, Int64[] inputs, out T1 output1, out T2 output2, out T3 output3, out T4 output4)
        {
            // Four outputs with inputs, padded to seven.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummyOut;
                // Three placeholders fill the unused slots.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output1, out output2, out output3, out output4, out dummyOut, out dummyOut, out dummyOut);
            }
        }
        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// For strings and for reading data into fixed-length array buffers.
        /// </summary>
        /// <typeparam name="T1">Data type of the first parameter to be read.</typeparam>
        /// <typeparam name="T2">Data type of the second parameter to be read.</typeparam>
        /// <typeparam name="T3">Data type of the third parameter to be read.</typeparam>
        /// <typeparam name="T4">Data type of the fourth parameter to be read.</typeparam>
        /// <typeparam name="T5">Data type of the fifth parameter to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="inputs">For strings, the number of characters for the array. For non-string types, the index of the beginning element of the array.</param>
        /// <param name="output1">The first variable to be scanned in.</param>
        /// <param name="output2">The second variable to be scanned in.</param>
        /// <param name="output3">The third variable to be scanned in.</param>
        /// <param name="output4">The fourth variable to be scanned in.</param>
        /// <param name="output5">The fifth variable to be scanned in.</param>
        public void Scanf<T1, T2, T3, T4, T5>(string format, Int64[] inputs, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5)
        {
            // Five outputs with inputs, padded to seven.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummyOut;
                // Two placeholders fill the unused slots.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output1, out output2, out output3, out output4, out output5, out dummyOut, out dummyOut);
            }
        }
        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// For strings and for reading data into fixed-length array buffers.
        /// </summary>
        /// <typeparam name="T1">Data type of the first parameter to be read.</typeparam>
        /// <typeparam name="T2">Data type of the second parameter to be read.</typeparam>
        /// <typeparam name="T3">Data type of the third parameter to be read.</typeparam>
        /// <typeparam name="T4">Data type of the fourth parameter to be read.</typeparam>
        /// <typeparam name="T5">Data type of the fifth parameter to be read.</typeparam>
        /// <typeparam name="T6">Data type of the sixth parameter to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="inputs">For strings, the number of characters for the array. For non-string types, the index of the beginning element of the array.</param>
        /// <param name="output1">The first variable to be scanned in.</param>
        /// <param name="output2">The second variable to be scanned in.</param>
        /// <param name="output3">The third variable to be scanned in.</param>
        /// <param name="output4">The fourth variable to be scanned in.</param>
        /// <param name="output5">The fifth variable to be scanned in.</param>
        /// <param name="output6">The sixth variable to be scanned in.</param>
        public void Scanf<T1, T2, T3, T4, T5, T6>(string format, Int64[] inputs, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5, out T6 output6)
        {
            // Six outputs with inputs, padded to seven.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                DummyOutput dummyOut;
                // One placeholder fills the last slot.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output1, out output2, out output3, out output4, out output5, out output6, out dummyOut);
            }
        }
        /// <summary>
        /// Reads and converts the data received from the device using the format string.
        /// For strings and for reading data into fixed-length array buffers.
        /// </summary>
        /// <typeparam name="T1">Data type of the first parameter to be read.</typeparam>
        /// <typeparam name="T2">Data type of the second parameter to be read.</typeparam>
        /// <typeparam name="T3">Data type of the third parameter to be read.</typeparam>
        /// <typeparam name="T4">Data type of the fourth parameter to be read.</typeparam>
        /// <typeparam name="T5">Data type of the fifth parameter to be read.</typeparam>
        /// <typeparam name="T6">Data type of the sixth parameter to be read.</typeparam>
        /// <typeparam name="T7">Data type of the seventh parameter to be read.</typeparam>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="inputs">For strings, the number of characters for the array. For non-string types, the index of the beginning element of the array.</param>
        /// <param name="output1">The first variable to be scanned in.</param>
        /// <param name="output2">The second variable to be scanned in.</param>
        /// <param name="output3">The third variable to be scanned in.</param>
        /// <param name="output4">The fourth variable to be scanned in.</param>
        /// <param name="output5">The fifth variable to be scanned in.</param>
        /// <param name="output6">The sixth variable to be scanned in.</param>
        /// <param name="output7">The seventh variable to be scanned in.</param>
        public void Scanf<T1, T2, T3, T4, T5, T6, T7>(string format, Int64[] inputs, out T1 output1, out T2 output2, out T3 output3, out T4 output4, out T5 output5, out T6 output6, out T7 output7)
        {
            // Seven outputs with inputs; every slot holds a real output.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // No placeholder needed.
                FormattedReader.Scanf(TypeFormatter, ReaderWriter, format, inputs, out output1, out output2, out output3, out output4, out output5, out output6, out output7);
            }
        }

        /// <summary>
        /// Reads and converts the data received from the device using the format string, discarding any extra data.
        /// </summary>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="pArray">An unsigned eight-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">For strings, the number of characters for the array (e.g.,"%#s"). For non-string types, the index of the beginning element of the array.</param>
        /// <returns>The number of items scanned in.</returns>
        public unsafe Int64 ScanfArray(string format, Byte* pArray, params Int64[] inputs)
        {
            // Locks, calls DiscardCachedException, and parses directly into the caller's pinned
            // memory without TypeFormatter.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // The caller must keep pArray pinned and large enough for the count given in
                // inputs.
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads and converts the data received from the device using the format string, discarding any extra data.
        /// </summary>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="pArray">A signed eight-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">For strings, the number of characters for the array (e.g.,"%#s"). For non-string types, the index of the beginning element of the array.</param>
        /// <returns>The number of items scanned in.</returns>
        public unsafe Int64 ScanfArray(string format, SByte* pArray, params Int64[] inputs)
        {
            // Same locked pattern for SByte storage.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // Values are written through the SByte pointer.
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads and converts the data received from the device using the format string, discarding any extra data.
        /// </summary>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="pArray">A signed 16-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">For strings, the number of characters for the array (e.g.,"%#s"). For non-string types, the index of the beginning element of the array.</param>
        /// <returns>The number of items scanned in.</returns>
        public unsafe Int64 ScanfArray(string format, Int16* pArray, params Int64[] inputs)
        {
            // Same locked pattern for Int16 storage.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // Values are written through the Int16 pointer.
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads and converts the data received from the device using the format string, discarding any extra data.
        /// </summary>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="pArray">An unsigned 16-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">For strings, the number of characters for the array (e.g.,"%#s"). For non-string types, the index of the beginning element of the array.</param>
        /// <returns>The number of items scanned in.</returns>
        public unsafe Int64 ScanfArray(string format, UInt16* pArray, params Int64[] inputs)
        {
            // Same locked pattern for UInt16 storage.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // Values are written through the UInt16 pointer.
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads and converts the data received from the device using the format string, discarding any extra data.
        /// </summary>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="pArray">A signed 32-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">For strings, the number of characters for the array (e.g.,"%#s"). For non-string types, the index of the beginning element of the array.</param>
        /// <returns>The number of items scanned in.</returns>
        public unsafe Int64 ScanfArray(string format, Int32* pArray, params Int64[] inputs)
        {
            // Same locked pattern for Int32 storage.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // Values are written through the Int32 pointer.
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads and converts the data received from the device using the format string, discarding any extra data.
        /// </summary>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="pArray">An unsigned 32-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">For strings, the number of characters for the array (e.g.,"%#s"). For non-string types, the index of the beginning element of the array.</param>
        /// <returns>The number of items scanned in.</returns>
        public unsafe Int64 ScanfArray(string format, UInt32* pArray, params Int64[] inputs)
        {
            // Same locked pattern for UInt32 storage.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // Values are written through the UInt32 pointer.
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads and converts the data received from the device using the format string, discarding any extra data.
        /// </summary>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="pArray">A signed 64-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">For strings, the number of characters for the array (e.g.,"%#s"). For non-string types, the index of the beginning element of the array.</param>
        /// <returns>The number of items scanned in.</returns>
        public unsafe Int64 ScanfArray(string format, Int64* pArray, params Int64[] inputs)
        {
            // Same locked pattern for Int64 storage.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // Values are written through the Int64 pointer.
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads and converts the data received from the device using the format string, discarding any extra data.
        /// </summary>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="pArray">An unsigned 64-bit integer array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">For strings, the number of characters for the array (e.g.,"%#s"). For non-string types, the index of the beginning element of the array.</param>
        /// <returns>The number of items scanned in.</returns>
        public unsafe Int64 ScanfArray(string format, UInt64* pArray, params Int64[] inputs)
        {
            // Same locked pattern for UInt64 storage.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // Values are written through the UInt64 pointer.
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads and converts the data received from the device using the format string, discarding any extra data.
        /// </summary>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="pArray">A 32-bit floating point array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">For strings, the number of characters for the array (e.g.,"%#s"). For non-string types, the index of the beginning element of the array.</param>
        /// <returns>The number of items scanned in.</returns>
        public unsafe Int64 ScanfArray(string format, Single* pArray, params Int64[] inputs)
        {
            // Same locked pattern for Single storage.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // Values are written through the Single pointer.
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }

        /// <summary>
        /// Reads and converts the data received from the device using the format string, discarding any extra data.
        /// </summary>
        /// <param name="format">The format string to be used to parse the device's data</param>
        /// <param name="pArray">A 64-bit floating-point value array pointer, unpinned to pinned using the fixed keyword.</param>
        /// <param name="inputs">For strings, the number of characters for the array (e.g.,"%#s"). For non-string types, the index of the beginning element of the array.</param>
        /// <returns>The number of items scanned in.</returns>
        public unsafe Int64 ScanfArray(string format, Double* pArray, params Int64[] inputs)
        {
            // Same locked pattern for Double storage.
            lock (ReaderWriter.SyncRoot)
            {
                ReaderWriter.DiscardCachedException();
                // Values are written through the Double pointer; the returned count is what the
                // callers above pass back.
                return FormattedReader.ScanfArray(ReaderWriter, format, pArray, inputs);
            }
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Used as output placeholder for template. Not used for real data reading.
        /// </summary>
        private sealed class DummyOutput
        {
        }
    }
}
