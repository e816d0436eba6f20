/*
 * Collects written characters, strings and bytes in a StringBuilder supplied by the caller,
 * through the IBufferedWriter interface. Every write appends under a lock on SyncRoot, so
 * concurrent callers do not interleave within one call. The flush flag has no effect. FlushWrite
 * and WriteBufferSize throw NotSupportedException.
 */
using System;
using System.Text;

namespace Calvarix.Visa.FormattedIO
{
    internal sealed class StringBuilderWriter : IBufferedWriter
    {
        #region Constructors

        internal StringBuilderWriter(StringBuilder buffer)
        {
            this.Buffer = buffer;
            // Byte arrays are decoded through this ASCII encoder, which turns bytes above 127 into
            // '?'. The pointer overload casts each byte instead, so byte 200 becomes U+00C8 there.
            this.Encoding = new ASCIIEncoding();
            this.SyncRoot = new object();
        }

        #endregion

        #region Properties

        private StringBuilder Buffer
        {
            get;
            set;
        }

        private Encoding Encoding
        {
            get;
            set;
        }

        #endregion

        #region Methods

        public void Write(char value, bool flush)
        {
            lock (this.SyncRoot)
            {
                this.Buffer.Append(value);
            }
        }

        public void Write(byte value, bool flush)
        {
            lock (this.SyncRoot)
            {
                // Appended as a character, as the pointer overload does, so 65 appends "A".
                this.Buffer.Append((char)value);
            }
        }

        public void Write(string data, bool flush)
        {
            lock (this.SyncRoot)
            {
                this.Buffer.Append(data);
            }
        }

        public void Write(byte[] data, bool flush)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            Write(data, 0, data.LongLength, flush);
        }

        public void Write(byte[] data, long index, long count, bool flush)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            lock (this.SyncRoot)
            {
                // The checked casts turn an index or count above int.MaxValue into
                // OverflowException. A range past the end of the array makes GetString throw
                // ArgumentOutOfRangeException.
                this.Buffer.Append(this.Encoding.GetString(data, checked((int)index), checked((int)count)));
            }
        }

        public unsafe void Write(byte* pData, long index, long count, bool flush)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            // These conversions run before the lock is taken, so an oversized count throws without
            // touching the buffer. A raw pointer cannot be bounds-checked, so index plus count
            // must stay inside the caller's memory.
            int start = checked((int)index);
            int iCount = checked((int)count);

            lock (this.SyncRoot)
            {
                for (int i = 0; i < iCount; i++)
                {
                    this.Buffer.Append((char)pData[start + i]);
                }
            }

        }

        public void FlushWrite(bool sendEnd)
        {
            throw new NotSupportedException();
        }

        public long WriteBufferSize
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Each Write locks this object, so a caller holding the same lock can keep several writes
        /// together.
        /// </summary>
        public object SyncRoot { get; private set; }

        #endregion
    }
}
