/*
 * Serves bytes from an in-memory array as a read source, tracking one read position that only
 * moves forward as bytes are copied out or back by one when a byte is unread. Each public read
 * overload ends in the pointer-based Read, which copies out and advances the position under the
 * SyncRoot lock. The character and StringBuilder overloads decode what was copied with the chosen
 * Encoding, which is ASCII unless one is passed. ReadBufferSize resizes the backing array itself
 * rather than a separate cache.
 */
using System;
using System.Text;

namespace Calvarix.Visa.FormattedIO
{
    internal sealed class MemoryReader : IBufferedReader
    {
        internal MemoryReader(byte[] data)
            : this(data, Encoding.ASCII)
        {
        }

        internal MemoryReader(string data)
            : this(data, Encoding.ASCII)
        {
        }

        /// <summary>
        /// The string is encoded once here with the same encoding that later decodes reads, so text
        /// written and read back round-trips through one encoding.
        /// </summary>
        internal MemoryReader(string data, Encoding encoding)
            : this(encoding.GetBytes(data), encoding)
        {
        }

        private MemoryReader(byte[] data, Encoding encoding)
        {
            Buffer = data;
            Encoding = encoding;
            Position = 0;
            // This single lock object guards both Buffer and Position, which every read, unread
            // and resize changes together.
            SyncRoot = new object();
        }

        private byte[] Buffer
        {
            get;
            set;
        }

        private long Position
        {
            get;
            set;
        }

        private Encoding Encoding
        {
            get;
            set;
        }

        #region IBufferedReader

        public void DiscardCachedException()
        {
        }

        /// <summary>
        /// When the last byte is read, endOfInput is already true on that same call. With a 3-byte
        /// buffer, the third call returns the third character with endOfInput set. A further call
        /// copies nothing, so the zero byte is decoded.
        /// </summary>
        public char Read(out bool endOfInput)
        {
            var character = '\0';
            var data = new byte[1];
            Read(data, 0, 1, false, false, out endOfInput);
            if (data.Length > 0)
            {
                character = Encoding.GetChars(data)[0];
            }
            return character;
        }

        /// <summary>
        /// The temporary array is sized by count, but only the bytes actually copied are decoded.
        /// With count 10 and 4 bytes left, 4 characters are appended and 4 is returned.
        /// </summary>
        public long Read(StringBuilder data, long count, bool flush, out bool endOfInput)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            var dataBuffer = new byte[count];
            var actualCount = (int)Read(dataBuffer, 0, count, flush, false, out endOfInput);
            var dataCharBuffer = Encoding.GetChars(dataBuffer, 0, actualCount);
            data.Append(dataCharBuffer);
            return actualCount;
        }

        public unsafe long Read(byte[] data, long index, long count, bool flush, bool isBinary, out bool endOfInput)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Index must fall inside data, so an empty array is rejected here even when count is
            // zero.
            if (index < 0 || index > data.LongLength - 1)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (count > data.LongLength - index)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            // The managed array is pinned so the pointer overload can copy into it directly.
            fixed (byte* pData = data)
            {
                var readCount = Read(pData, index, count, flush, isBinary, out endOfInput);
                return readCount;
            }
        }

        public unsafe long Read(byte* pData, long index, long count, bool flush, bool isBinary, out bool endOfInput)
        {
            if (pData == null)
            {
                throw new ArgumentNullException("pData");
            }

            endOfInput = false;

            lock (SyncRoot)
            {
                var availableCount = Buffer.LongLength - Position;
                // Requests past the end are clamped rather than rejected. With a 10-byte buffer at
                // position 7 and count 5, 3 bytes are copied, position becomes 10 and endOfInput
                // is true.
                var actualCount = Math.Min(availableCount, count);

                fixed (byte* pBufferData = Buffer)
                {
                    BufferUtility.BlockCopy(pBufferData, Position, pData, index, actualCount);
                    Position += actualCount;
                }

                // A flush reports end of input whatever bytes remain, but leaves Position alone,
                // so a later read continues where this one stopped.
                if (flush)
                {
                    FlushRead(isBinary);
                    endOfInput = true;
                }
                else
                {
                    endOfInput = Position == Buffer.LongLength;
                }

                return actualCount;
            }
        }

        /// <summary>
        /// Only the position moves back; the byte stays in the buffer and is returned by the next
        /// read.
        /// </summary>
        public void UnreadByte()
        {
            lock (SyncRoot)
            {
                if (Position == 0)
                {
                    throw new InvalidOperationException(Resources.CannotUnreadByte);
                }
                Position--;
            }
        }

        public void FlushRead(bool isBinary)
        {
        }

        /// <summary>
        /// Reports the full array length, not the bytes still unread.
        /// </summary>
        public long ReadBufferSize
        {
            get
            {
                lock (SyncRoot)
                {
                    return Buffer.LongLength;
                }
            }
            set
            {
                lock (SyncRoot)
                {
                    // The array is swapped under the lock, so a concurrent read never sees half a
                    // swap; Position is kept within the new length.
                    var localBuffer = Buffer;
                    ArrayUtility.Resize(ref localBuffer, value);
                    Buffer = localBuffer;
                    Position = Math.Min(Position, value);
                }
            }
        }

        public object SyncRoot
        {
            get;
            private set;
        }

        #endregion
    }
}
