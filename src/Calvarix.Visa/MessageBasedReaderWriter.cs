using System;
using System.Diagnostics;
using System.Text;
using System.Threading;

using Calvarix.Visa.FormattedIO;

namespace Calvarix.Visa
{
    /// <summary>
    /// A buffering class that uses an IMessageBasedSession for I/O.
    /// </summary>
    internal sealed class MessageBasedReaderWriter : IBufferedReader, IBufferedWriter
    {
        #region Private Class

        /// <summary>
        /// Manages the state of the termination character for the ReadString, ReadLine, Query, and QueryLine methods.
        /// </summary>
        private sealed class TermCharManager : IDisposable
        {
            /// <summary>
            /// Only a binary read with the option on turns the termination character off, and only
            /// if it was on; ReenableTermChar records that this instance changed it, so Dispose
            /// never turns on a character the caller had off.
            /// </summary>
            internal TermCharManager(IMessageBasedSession session, bool disableTermCharOnBinaryRead, bool isBinary)
            {
                Session = session;
                if (disableTermCharOnBinaryRead)
                {
                    if (isBinary && Session.TerminationCharacterEnabled) // turn it off (only for binary blocks)
                    {
                        Session.TerminationCharacterEnabled = false;
                        ReenableTermChar = true;
                    }
                }
            }

            #region IDisposable Members

            void IDisposable.Dispose()
            {
                // Restores the termination character only when the constructor turned it off,
                // leaving the session as it was found.
                if (ReenableTermChar) // turn the term char back on
                {
                    Session.TerminationCharacterEnabled = true;
                }
            }

            #endregion

            #region Private Properties

            private IMessageBasedSession Session { get; set; }
            private bool ReenableTermChar { get; set; }

            #endregion
        }

        #endregion

        #region Private Class

        /// <summary>
        /// Manages the state of the send end signal for the write methods.
        /// </summary>
        private class SendEndManager : IDisposable
        {
            /// <summary>
            /// Send END is cleared only when the caller asks and it is currently set, so Dispose
            /// restores exactly the state found on entry.
            /// </summary>
            internal SendEndManager(IMessageBasedSession session, bool disableSendEnd)
            {
                Session = session;
                if (disableSendEnd && Session.SendEndEnabled)
                {
                    Session.SendEndEnabled = false;
                    ReenableSendEnd = true;
                }
            }

            #region IDisposable Members

            void IDisposable.Dispose()
            {
                if (ReenableSendEnd)
                {
                    Session.SendEndEnabled = true;
                }
            }

            #endregion

            #region Private Properties

            private IMessageBasedSession Session { get; set; }
            private bool ReenableSendEnd { get; set; }

            #endregion
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the MessageBasedReaderWriter class using the specified session, termination character behavior, and read and write buffer sizes.
        /// </summary>
        /// <param name="session">A handle to the instrument session.</param>
        /// <param name="disableTerminationCharacterOnBinaryRead">Indicates whether the termination character is disabled while a binary block is read.</param>
        /// <param name="readBufferSize">The initial size for the read buffer.</param>
        /// <param name="writeBufferSize">The initial size for the write buffer.</param>
        internal MessageBasedReaderWriter(IMessageBasedSession session, bool disableTerminationCharacterOnBinaryRead, long readBufferSize, long writeBufferSize)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The sizes are stored before the buffers are allocated because DiscardBuffers later
            // reallocates from these fields.
            _readBufferSize = readBufferSize;
            _writeBufferSize = writeBufferSize;

            Session = session;
            DisableTerminationCharacterOnBinaryRead = disableTerminationCharacterOnBinaryRead;
            ReadBuffer = new byte[_readBufferSize];
            WriteBuffer = new byte[_writeBufferSize];
            Encoding = Encoding.ASCII;
            // Every read, write and buffer change locks SyncRoot; the locks nest on one thread
            // because Monitor is reentrant.
            SyncRoot = new object();
        }

        #endregion

        #region Private Properties

        private IMessageBasedSession Session { get; set; }
        private bool DisableTerminationCharacterOnBinaryRead { get; set; }
        internal int UnitTestSleepInterval { get; set; }

        #endregion

        #region Internal Properties

        internal byte[] ReadBuffer { get; private set; }
        internal byte[] WriteBuffer { get; private set; }
        internal long ReadLength { get; set; } // internal for unit testing
        internal long ReadPosition { get; private set; }
        internal long WritePosition { get; private set; }
        internal bool EndOfInputOnLastInstrumentRead { get; private set; }
        internal Exception PendingReadException { get; set; } // internal for unit testing

        /// <summary>
        /// Empty means every byte fetched from the instrument has been handed out; ReadPosition
        /// never passes ReadLength.
        /// </summary>
        internal bool IsReadBufferEmpty
        {
            get
            {
                bool returnValue;
                lock (SyncRoot)
                {
                    returnValue = (ReadLength - ReadPosition) == 0;
                }
                return returnValue;
            }
        }

        internal bool IsWriteBufferEmpty
        {
            get
            {
                bool returnValue;
                lock (SyncRoot)
                {
                    returnValue = WritePosition == 0;
                }
                return returnValue;
            }
        }

        private Encoding Encoding { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Peeks to see if a cached exception (like an I/O timeout) is pending.  If it is and there is no data left in the read buffer and the exception is an IOTimeoutException, the exception is cleared and the read buffer is discarded.
        /// </summary>
        public void DiscardCachedException()
        {
            lock (SyncRoot)
            {
                // A timeout is cleared only after all the bytes read before it have been used, so
                // no received data is lost by clearing it.
                if (IsReadBufferEmpty && (PendingReadException is IOTimeoutException)) // this means all the data has been read and we're retaining an I/O timeout, so clear the condition to allow the instrument to continue to be used
                {
                    DiscardBuffers(true, false);
                }
            }
        }

        /// <summary>
        /// Discards the read or write buffer (or both).  Any data in the buffer is lost.
        /// </summary>
        /// <param name="readBuffer">If true, the read buffer is discarded.</param>
        /// <param name="writeBuffer">If true, the write buffer is discarded.</param>
        internal void DiscardBuffers(bool readBuffer, bool writeBuffer)
        {
            lock (SyncRoot)
            {
                if (readBuffer) // discard read buffer
                {
                    ReadPosition = 0;
                    ReadLength = 0;
                    EndOfInputOnLastInstrumentRead = false;
                    // A fresh array is allocated so that a size change made through ReadBufferSize
                    // takes effect here.
                    ReadBuffer = new byte[_readBufferSize];
                    PendingReadException = null;
                }
                if (writeBuffer) // discard write buffer
                {
                    WritePosition = 0;
                    WriteBuffer = new byte[_writeBufferSize];
                }
            }
        }

        /// <summary>
        /// Sets the contents of the read buffer (used only for unit testing).
        /// </summary>
        /// <param name="data">The string of data to initialize the read buffer.</param>
        /// <param name="includeEOI">Specifies whether to mark the read buffer contents as ending with an end indicator.</param>
        internal void SetReadBufferContents(string data, bool includeEOI)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(data);
            SetReadBufferContents(bytes, includeEOI);
        }

        /// <summary>
        /// Sets the contents of the read buffer (used only for unit testing).
        /// </summary>
        /// <param name="data">The array of bytes to initialize the read buffer.</param>
        /// <param name="includeEOI">Specifies whether to mark the read buffer contents as ending with an end indicator.</param>
        internal void SetReadBufferContents(byte[] data, bool includeEOI)
        {
            lock (SyncRoot)
            {
                // Throws if the data is longer than the current read buffer, since Array.Copy does
                // not grow the target.
                Array.Copy(data, ReadBuffer, data.LongLength);
                ReadLength = data.LongLength;
                ReadPosition = 0;
                EndOfInputOnLastInstrumentRead = includeEOI;
            }
        }

        #endregion

        #region IBufferedReader Members

        /// <summary>
        /// Implements the ReadCharacter method.
        /// </summary>
        /// <param name="endOfInput">A boolean value which indicates whether the read ended at the END indicator.</param>
        /// <returns>The character that was read from the internal buffers.</returns>
        public char Read(out bool endOfInput)
        {
            byte[] result = new byte[1];
            // When nothing could be read, the caller gets '\0' rather than an exception.
            long retCount = Read(result, 0, 1, false, false, out endOfInput);
            if (retCount > 0)
                return Encoding.GetChars(result)[0];
            return '\0';
        }

        /// <summary>
        /// Implements the ReadString method.
        /// </summary>
        /// <param name="data">The string of characters that was received.</param>
        /// <param name="count">The maximum number of characters to read.</param>
        /// <param name="flush">If true then any remaining characters from the last read will be discarded. Otherwise the remaining characters will remain in the buffer for the next read request.</param>
        /// <param name="endOfInput">A boolean value which indicates whether the read ended at the END indicator.</param>
        /// <returns>The actual length of the string that was read from the session.</returns>
        public long Read(StringBuilder data, long count, bool flush, out bool endOfInput)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            byte[] buffer = new byte[count];

            long retCount = Read(buffer, 0, count, flush, false, out endOfInput);
            // The cast is checked so a count beyond int range throws OverflowException instead of
            // truncating.
            char[] chars = Encoding.GetChars(buffer, 0, checked((int)retCount));
            data.Append(chars);

            return retCount;
        }

        /// <summary>
        /// Implements the ReadByte method.
        /// </summary>
        /// <param name="data">The byte array to store the data that is read from internal buffers.</param>
        /// <param name="index">The index in the byte array at which to start storing data that is read from internal buffers.</param>
        /// <param name="count">The number of bytes to read.</param>
        /// <param name="flush">If true then any remaining bytes from the last read will be discarded. Otherwise the remaining bytes will remain in the buffer for the next read request.</param>
        /// <param name="isBinary">Indicates whether the block is a binary block.</param>
        /// <param name="endOfInput">A boolean value which indicates whether the last instrument read request ended due to the END indicator.</param>
        /// <returns>The actual number of bytes read.</returns>
        public unsafe long Read(byte[] data, long index, long count, bool flush, bool isBinary, out bool endOfInput)
        {
            // A zero count returns before argument checks, so even a null array is accepted and
            // reports the last END state.
            if (count == 0)
            {
                endOfInput = EndOfInputOnLastInstrumentRead;
                return 0;
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            // For example, a 10-byte array with index 8 allows a count of at most 2.
            if (data.LongLength - index < count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            fixed (byte* pData = data)
            {
                return Read(pData, index, count, flush, isBinary, out endOfInput);
            }
        }

        /// <summary>
        /// Implements the ReadByte method.
        /// </summary>
        /// <param name="pData">The location where to store the data that is read from internal buffers.</param>
        /// <param name="index">The index in the byte array at which to start storing data that is read from internal buffers.</param>
        /// <param name="count">The number of bytes to read.</param>
        /// <param name="flush">If true then any remaining bytes from the last read will be discarded. Otherwise the remaining bytes will remain in the buffer for the next read request.</param>
        /// <param name="isBinary">Indicates whether the block is a binary block.</param>
        /// <param name="endOfInput">A boolean value which indicates whether the last instrument read request ended due to the END indicator.</param>
        /// <returns>The actual number of bytes read.</returns>
        public unsafe long Read(byte* pData, long index, long count, bool flush, bool isBinary, out bool endOfInput)
        {
            if (count == 0)
            {
                endOfInput = EndOfInputOnLastInstrumentRead;
                return 0;
            }
            if (pData == null)
            {
                throw new ArgumentNullException("pData");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            lock (SyncRoot)
            {
                // The termination character is turned off for the whole read, including the flush,
                // and restored when the using block ends.
                using (new TermCharManager(Session, DisableTerminationCharacterOnBinaryRead, isBinary))
                {
                    long result = Read(pData, index, count, out endOfInput);
                    if (flush)
                    {
                        FlushRead(isBinary);
                        // After a flush nothing is pending, so the caller always sees END,
                        // whatever the read itself reported.
                        endOfInput = true; // FlushRead discards everything including the END character
                    }
                    return result;
                }
            }
        }

        private unsafe long Read(byte* pData, long index, long count, out bool endOfInput)
        {
            lock (SyncRoot)
            {
                long length = ReadLength - ReadPosition;
                if (length == 0)
                {
                    // A request at least as large as the buffer, with nothing buffered, goes
                    // straight into the caller's memory and skips a copy; the buffer is left
                    // empty.
                    if (count >= ReadBufferSize)
                    {
                        ReadStatus readStatus;
                        long result = RawRead(pData, index, count, out readStatus);
                        endOfInput = readStatus == ReadStatus.EndReceived || readStatus == ReadStatus.TerminationCharacterEncountered;
                        ReadLength = 0;
                        ReadPosition = 0;
                        EndOfInputOnLastInstrumentRead = endOfInput;
                        return result;
                    }
                    else
                    {
                        ReadStatus readStatus;
                        // Smaller requests fill the whole buffer so later small reads are served
                        // from memory.
                        long result = RawRead(ReadBuffer, 0, ReadBufferSize, out readStatus);
                        endOfInput = readStatus == ReadStatus.EndReceived || readStatus == ReadStatus.TerminationCharacterEncountered;
                        ReadLength = result;
                        ReadPosition = 0;
                        EndOfInputOnLastInstrumentRead = endOfInput;
                        length = ReadLength - ReadPosition;
                    }
                }
                // For example, with 5 bytes buffered and a request of 8, the 5 are copied first
                // and the other 3 come from a second instrument read.
                long minCount = Math.Min(length, count);
                CopyFromReadBuffer(pData, index, minCount);
                ReadPosition += minCount;
                // A second read is made only when the last instrument read did not end with END or
                // the termination character; otherwise a short count is returned.
                if ((minCount < count) && (!EndOfInputOnLastInstrumentRead))
                {
                    ReadStatus readStatus;
                    long secondRead = RawRead(pData, index + minCount, count - minCount, out readStatus);
                    minCount += secondRead;
                    ReadLength = 0;
                    ReadPosition = 0;
                    endOfInput = readStatus == ReadStatus.EndReceived || readStatus == ReadStatus.TerminationCharacterEncountered;
                    EndOfInputOnLastInstrumentRead = endOfInput;
                }
                else
                {
                    length = ReadLength - ReadPosition;
                    // END is reported only when the buffer has also been drained, so leftover
                    // bytes keep the caller reading.
                    endOfInput = (length == 0) && EndOfInputOnLastInstrumentRead;
                }
                return minCount;
            }
        }

        private long RawRead(byte[] buffer, long index, long count, out ReadStatus readStatus)
        {
            readStatus = ReadStatus.Unknown;

            // A cached exception is thrown only after the bytes read before it were used; the
            // buffer is discarded first so the next call starts clean.
            if (PendingReadException != null) // there is a cached exception, so we do not call RawIO.Read()
            {
                Exception e = PendingReadException;
                DiscardBuffers(true, false);
                throw e;
            }

            long retCount = 0;
            try
            {
                Session.RawIO.Read(buffer, index, count, out retCount, out readStatus);
            }
            catch (Exception e)
            {
                // retCount is still 0 when Read throws before its out parameter is set, so an
                // exception with no data is always rethrown at once.
                if (retCount <= 0) // if we didn't read any data, we don't cache the exception, we just throw it
                {
                    throw;
                }
                else // we did read some data, but got an exception (typically a timeout exception) while reading, so we cache the exception until the data we've read has all been read by the caller
                {
                    // The exception is kept back so the partial data can be returned now; the next
                    // instrument read throws it.
                    PendingReadException = e;
                }
            }

            return retCount;
        }

        private unsafe long RawRead(byte* pData, long index, long count, out ReadStatus readStatus)
        {
            readStatus = ReadStatus.Unknown;

            if (PendingReadException != null) // there is a cached exception, so we do not call RawIO.Read()
            {
                Exception e = PendingReadException;
                DiscardBuffers(true, false);
                throw e;
            }

            long retCount = 0;
            try
            {
                Session.RawIO.Read(pData, index, count, out retCount, out readStatus);
            }
            catch (Exception e)
            {
                if (retCount <= 0) // if we didn't read any data, we don't cache the exception, we just throw it
                {
                    throw;
                }
                else // we did read some data, but got an exception (typically a timeout exception) while reading, so we cache the exception until the data we've read has all been read by the caller
                {
                    PendingReadException = e;
                }
            }
            return retCount;
        }

        [Conditional("DEBUG")]
        private void DoUnitTestSleep()
        {
            if (UnitTestSleepInterval > 0)
            {
                Thread.Sleep(UnitTestSleepInterval);
            }
        }

        private unsafe void CopyFromReadBuffer(byte* pDest, long index, long count)
        {
            lock (SyncRoot)
            {
                fixed (byte* pSrc = ReadBuffer)
                {
                    long start = ReadPosition;
                    BufferUtility.BlockCopy(pSrc, start, pDest, index, count);
                }
            }
        }

        /// <summary>
        /// Implements the Unread method.
        /// </summary>
        public void UnreadByte()
        {
            lock (SyncRoot)
            {
                // Only one byte can be stepped back, within the current buffer; after a refill or
                // discard, position 0 throws.
                if (ReadPosition == 0)
                {
                    throw new InvalidOperationException(Resources.UnreadOnEmptyBuffer);
                }
                --ReadPosition;
            }
        }

        /// <summary>
        /// Discards the data left in the read buffer and reads from the instrument until the END indicator is received.
        /// </summary>
        /// <param name="isBinary">Indicates whether the block is a binary block.</param>
        public unsafe void FlushRead(bool isBinary)
        {
            lock (SyncRoot)
            {
                // When the last instrument read already ended with END, there is nothing left on
                // the instrument, so only the local buffer is cleared.
                if (!EndOfInputOnLastInstrumentRead) // this makes Flush() fast in cases where the instrument indicated we're at the end of the block of data being transmitted (by setting EndOfInputOnLastInstrumentRead true)
                {
                    using (new TermCharManager(Session, DisableTerminationCharacterOnBinaryRead, isBinary))
                    {
                        bool endOfInput = false;
                        const int bufferSize = 1024;
                        byte* stackBuffer = stackalloc byte[bufferSize];

                        // Reads 1024-byte chunks into stack memory and throws them away until END
                        // or the termination character arrives; an instrument read that throws
                        // ends the loop with that exception.
                        do
                        {
                            this.Read(stackBuffer, 0, bufferSize, out endOfInput);
                        }
                        while (!endOfInput);
                        EndOfInputOnLastInstrumentRead = true;
                    }
                }
                ReadLength = 0;
                ReadPosition = 0;
                // A pending timeout is dropped because the data it guarded has been discarded.
                PendingReadException = null;
            }
        }

        private long _readBufferSize;

        /// <summary>
        /// Gets or sets the buffer size of the read buffer in bytes (this is an internal buffer maintained by the buffered I/O library).
        /// </summary>
        public long ReadBufferSize
        {
            get
            {
                long returnValue;
                lock (SyncRoot)
                {
                    returnValue = _readBufferSize;
                }
                return returnValue;
            }
            set
            {
                lock (SyncRoot)
                {
                    if (value != _readBufferSize)
                    {
                        try
                        {
                            // Unread bytes are drained from the instrument first so the stream
                            // stays in step; the finally block reallocates the buffer at the new
                            // size even if the drain throws.
                            if (!IsReadBufferEmpty)
                            {
                                FlushRead(false);
                            }
                            _readBufferSize = value;
                        }
                        finally
                        {
                            DiscardBuffers(true, false);
                        }
                    }
                }
            }
        }

        #endregion

        #region IBufferedWriter Members

        /// <summary>
        /// Implements the WriteCharacter method.
        /// </summary>
        /// <param name="value">The character to write to the data stream.  If the value is greater than 1 byte it will be encoded correctly for the ReadCharacter, ReadString, or ReadLine methods, but the instrument will likely not understand how to parse it.</param>
        /// <param name="flush">If true then the buffer will be flushed immediately.</param>
        public void Write(char value, bool flush)
        {
            char[] chars = new char[] { value };
            // Encoding is ASCII, so characters outside ASCII are sent as the encoder's replacement
            // byte.
            byte[] bytes = Encoding.GetBytes(chars);
            Write(bytes, flush);
        }

        /// <summary>
        /// Implements the WriteByte method.
        /// </summary>
        /// <param name="value">The byte value to send.</param>
        /// <param name="flush">If true then the buffer will be flushed immediately.</param>
        public void Write(byte value, bool flush)
        {
            byte[] bytes = new byte[] { value };
            Write(bytes, flush);
        }

        /// <summary>
        /// Implements the WriteString method.
        /// </summary>
        /// <param name="value">The string of characters to write.</param>
        /// <param name="flush">If true then the buffer will be flushed immediately.</param>
        public void Write(string value, bool flush)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            byte[] bytes = Encoding.GetBytes(value);
            Write(bytes, flush);
        }

        /// <summary>
        /// Implements the WriteByte method.
        /// </summary>
        /// <param name="data">The bytes to send.</param>
        /// <param name="flush">If true then the buffer will be flushed immediately.</param>
        public void Write(byte[] data, bool flush)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Write(data, 0, data.LongLength, flush);
        }

        /// <summary>
        /// Implements the WriteStringBytes method.
        /// </summary>
        /// <param name="data">A byte array containing the bytes that will be sent.</param>
        /// <param name="index">The index in the byte array where the bytes to be sent begins.</param>
        /// <param name="count">The number of bytes to send from the array.</param>
        /// <param name="flush">If true then the buffer will be flushed immediately.</param>
        public unsafe void Write(byte[] data, long index, long count, bool flush)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            // For example, a 10-byte array with index 8 allows a count of at most 2.
            if (data.LongLength - index < count)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (count == 0)
            {
                return;
            }

            fixed (byte* pData = data)
            {
                Write(pData, index, count, flush);
            }
        }

        /// <summary>
        /// Implements the WriteStringBytes method.
        /// </summary>
        /// <param name="pData">A location containing the bytes that will be sent.</param>
        /// <param name="index">The index in the byte array where the bytes to be sent begins.</param>
        /// <param name="count">The number of bytes to send from the array.</param>
        /// <param name="flush">If true then the buffer will be flushed immediately.</param>
        public unsafe void Write(byte* pData, long index, long count, bool flush)
        {
            // A zero count returns before argument checks, so a null pointer is accepted here.
            if (count == 0)
            {
                return;
            }

            if (pData == null)
            {
                throw new ArgumentNullException("pData");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            lock (SyncRoot)
            {
                // Buffered bytes are topped up first so output keeps its order; if the new data
                // does not fit, the buffer is sent without END, since more data follows.
                if (WritePosition > 0)
                {
                    long amountCopied = 0;
                    long remainingSpace = WriteBufferSize - WritePosition;
                    if (remainingSpace > 0)
                    {
                        amountCopied = Math.Min(remainingSpace, count);
                        CopyToWriteBuffer(pData, index, amountCopied);
                        WritePosition += amountCopied;
                        if (count == amountCopied)
                        {
                            if (flush)
                            {
                                FlushWrite(true);
                            }
                            return;
                        }
                        index += amountCopied;
                        count -= amountCopied;
                    }
                    using (new SendEndManager(Session, true)) // More data of this message follows
                    {
                        Session.RawIO.Write(WriteBuffer, 0, WritePosition);
                        WritePosition = 0;
                    }
                }
                // Data larger than the buffer is written straight through; END goes on it only
                // when flushing.
                if (count > WriteBufferSize)
                {
                    using (new SendEndManager(Session, !flush)) // Turn off Send End if we're not flushing
                    {
                        Session.RawIO.Write(pData, index, count);
                    }
                }
                else
                {
                    // Reaching here the buffer is empty, so the position is set, not added to.
                    if (count != 0)
                    {
                        CopyToWriteBuffer(pData, index, count);
                        WritePosition = count;
                        if (flush)
                        {
                            FlushWrite(true);
                        }
                    }
                }
            }
        }

        private unsafe void CopyToWriteBuffer(byte* pSrc, long index, long count)
        {
            lock (SyncRoot)
            {
                fixed (byte* pDest = WriteBuffer)
                {
                    long start = WritePosition;
                    BufferUtility.BlockCopy(pSrc, index, pDest, start, count);
                }
            }
        }

        /// <summary>
        /// Implements the SerialWriteFlush method.
        /// </summary>
        /// <param name="sendEnd">If true then the END indicator will be asserted on the last byte in the transfer if it isn't already asserted.</param>
        public void FlushWrite(bool sendEnd)
        {
            lock (SyncRoot)
            {
                if (WritePosition == 0)
                {
                    return;
                }
                // Clearing send END when sendEnd is false lets the instrument know the message
                // continues after this transfer.
                using (new SendEndManager(Session, !sendEnd))
                {
                    if (WritePosition > 0)
                    {
                        Session.RawIO.Write(WriteBuffer, 0, WritePosition);
                    }
                }
                WritePosition = 0;
            }
        }

        private long _writeBufferSize;

        /// <summary>
        /// Gets or sets the buffer size of the write buffer in bytes (an internal buffer maintained by the buffered I/O library).
        /// </summary>
        public long WriteBufferSize
        {
            get
            {
                long returnValue;
                lock (SyncRoot)
                {
                    returnValue = _writeBufferSize;
                }
                return returnValue;
            }
            set
            {
                lock (SyncRoot)
                {
                    if (value != _writeBufferSize)
                    {
                        try
                        {
                            // Pending output is sent without END before resizing so it is not
                            // lost; the buffer is then reallocated at the new size.
                            if (!IsWriteBufferEmpty)
                            {
                                FlushWrite(false);
                            }
                            _writeBufferSize = value;
                        }
                        finally
                        {
                            DiscardBuffers(false, true);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the object used as the lock object.
        /// </summary>
        public object SyncRoot { get; private set; }
    }
}
