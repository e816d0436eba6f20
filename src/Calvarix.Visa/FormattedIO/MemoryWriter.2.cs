/*
 * Collects written bytes in a growing MemoryStream so they can be read back afterwards as a string
 * or a byte array. Characters and strings are ASCII-encoded and passed to the byte-array
 * overloads, which append through MemoryStream.Write. The pointer overload instead grows the
 * stream length and copies straight into the stream's buffer under SyncRoot. ToString and
 * ToByteArray take only the bytes before Position, since the stream's internal buffer can be
 * larger than what was written.
 */
using System;
using System.IO;
using System.Text;

namespace Calvarix.Visa.FormattedIO
{
    internal sealed partial class MemoryWriter : IBufferedWriter
    {
        internal MemoryWriter()
        {
            Stream = new MemoryStream();
            Encoding = new ASCIIEncoding();
            SyncRoot = new object();
        }

        private Encoding Encoding
        {
            get;
            set;
        }

        private MemoryStream Stream
        {
            get;
            set;
        }

        public override string ToString()
        {
            lock (SyncRoot)
            {
                // GetBuffer exposes spare capacity past the written data, so decoding stops at
                // Position.
                var value = Encoding.GetString(Stream.GetBuffer(), 0, (int)Stream.Position);
                return value;
            }
        }

        public byte[] ToByteArray()
        {
            lock (SyncRoot)
            {
                // Gives an empty array when nothing was written, and the copy is then skipped.
                var value = new byte[Stream.Position];
                if (Stream.Position > 0)
                {
                    BufferUtility.BlockCopy(Stream.GetBuffer(), 0, value, 0, Stream.Position);
                }
                return value;
            }
        }

        #region IBufferedWriter

        public void Write(char value, bool flush)
        {
            // ASCIIEncoding replaces characters above 0x7F with '?', so such a character is stored
            // as that one byte.
            var dataBuffer = new char[1];
            dataBuffer[0] = value;
            var dataCharBuffer = Encoding.GetBytes(dataBuffer);
            Write(dataCharBuffer, flush);
        }

        public void Write(byte value, bool flush)
        {
            var data = new byte[1];
            data[0] = value;
            Write(data, flush);
        }

        public void Write(string data, bool flush)
        {
            var dataByteBuffer = Encoding.GetBytes(data);
            Write(dataByteBuffer, flush);
        }

        public void Write(byte[] data, bool flush)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            Write(data, 0, data.Length, flush);
        }

        public void Write(byte[] data, long index, long count, bool flush)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Both bounds are held to the int range because MemoryStream.Write takes int offsets
            // and counts.
            if (index < 0 || index > Int32.MaxValue)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (count < 0 || count > Int32.MaxValue)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            Stream.Write(data, (int)index, (int)count);
        }

        public unsafe void Write(byte* pData, long index, long count, bool flush)
        {
            // A zero count returns before any checks, so a null pointer or bad index is accepted
            // when nothing is copied.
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
                // The length grows first so the buffer is large enough at Position. With length
                // and position 4 and count 3, the length becomes 7, bytes land at 4 to 6 and
                // Position becomes 7.
                Stream.SetLength(Stream.Length + count);
                // The buffer is fetched after SetLength because growing can replace the array.
                fixed (byte* pMemoryData = Stream.GetBuffer())
                {
                    BufferUtility.BlockCopy(pData, index, pMemoryData, Stream.Position, count);
                    Stream.Position += count;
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
