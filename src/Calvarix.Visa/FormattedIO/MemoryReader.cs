/*
 * Serves reads from a byte array held in memory, with text converted to bytes through an encoding
 * (ASCII unless one is given) when the reader is built. Every read path ends in the pointer-based
 * Read, which copies from the current Position and advances it, while UnreadByte steps Position
 * back by one. Position, Buffer and the buffer size are guarded by SyncRoot. End of input is
 * reported once Position reaches the buffer's end, or whenever a read asks for a flush.
 */
namespace Calvarix.Visa.FormattedIO
{
   #region using directives

   using System;
   using System.Text;

   #endregion

   internal sealed class MemoryReader : IBufferedReader
   {
      #region construction

      internal MemoryReader(byte[] data)
         : this(data, Encoding.ASCII)
      {
      }

      internal MemoryReader(string data)
         : this(data, Encoding.ASCII)
      {
      }

      internal MemoryReader(string data, Encoding encoding)
         : this(encoding.GetBytes(data), encoding)
      {
      }

      private MemoryReader(byte[] data, Encoding encoding)
      {
         Buffer = data;
         Encoding = encoding;
         Position = 0;
         SyncRoot = new object();
      }

      #endregion

      #region methods

      public void DiscardCachedException()
      {
      }

      /// <summary>
      /// Reads one byte through the pointer path and decodes it on its own. When no data is left,
      /// the byte stays zero, so the result is '\0' and endOfInput is true.
      /// </summary>
      public char Read(out bool endOfInput)
      {
         var value = '\0';
         var data = new byte[1];
         Read(data, 0, 1, false, false, out endOfInput);
         if (data.Length != 0)
         {
            value = Encoding.GetChars(data)[0];
         }

         return value;
      }

      /// <summary>
      /// Only the bytes actually copied are decoded. For example, with count 8 and 3 bytes left, 3
      /// chars are appended and 3 is returned.
      /// </summary>
      public long Read(StringBuilder data, long count, bool flush, out bool endOfInput)
      {
         if (data == null)
         {
            throw new ArgumentNullException(nameof(data));
         }

         var buffer = new byte[count];
         var returned = (int) Read(buffer, 0, count, flush, false, out endOfInput);
         var chars = Encoding.GetChars(buffer, 0, returned);
         data.Append(chars);
         return returned;
      }

      public unsafe long Read(byte[] data, long index, long count, bool flush, bool isBinary, out bool endOfInput)
      {
         if (data == null)
         {
            throw new ArgumentNullException(nameof(data));
         }

         // Index must point inside the array, so an empty array is always rejected here.
         if ((index < 0) || (index > data.Length - 1))
         {
            throw new ArgumentOutOfRangeException(nameof(index));
         }

         if (count > data.Length - index)
         {
            throw new ArgumentOutOfRangeException(nameof(count));
         }

         // Pins the managed array so the pointer overload can copy into it at the given index.
         fixed (byte* pData = data)
         {
            return Read(pData, index, count, flush, isBinary, out endOfInput);
         }
      }

      public unsafe long Read(byte* pData, long index, long count, bool flush, bool isBinary, out bool endOfInput)
      {
         if (pData == null)
         {
            throw new ArgumentNullException(nameof(pData));
         }

         endOfInput = false;
         // Copying and advancing Position happen under one lock, so concurrent reads never get
         // overlapping bytes.
         lock (SyncRoot)
         {
            // Copies whatever is left, up to count. For example, with a 10-byte buffer, Position 8
            // and count 5, it copies 2 bytes and Position becomes 10.
            var thisChunkCount = Math.Min(Buffer.Length - Position, count);
            fixed (byte* pBuffer = Buffer)
            {
               BufferUtility.BlockCopy(pBuffer, Position, pData, index, thisChunkCount);
               Position += thisChunkCount;
            }

            // A flush always reports end of input, but Position is left where the copy stopped, so
            // any bytes still remaining can be read later.
            if (flush)
            {
               FlushRead(isBinary);
               endOfInput = true;
            }
            else
            {
               endOfInput = Position == Buffer.Length;
            }

            return thisChunkCount;
         }
      }

      public void UnreadByte()
      {
         lock (SyncRoot)
         {
            // Position 0 means nothing has been read yet, so there is no byte to step back over.
            if (Position == 0)
            {
               throw new InvalidOperationException(Resources.CannotUnreadByte);
            }

            --Position;
         }
      }

      public void FlushRead(bool isBinary)
      {
      }

      #endregion

      #region properties

      public long ReadBufferSize
      {
         get
         {
            lock (SyncRoot)
            {
               return Buffer.Length;
            }
         }

         // Changes the length of the data being served. Position is kept within the new length.
         set
         {
            lock (SyncRoot)
            {
               var temp = Buffer;
               ArrayUtility.Resize(ref temp, value);
               Buffer = temp;
               Position = Math.Min(Position, value);
            }
         }
      }

      public object SyncRoot { get; }

      private byte[] Buffer { get; set; }

      private long Position { get; set; }

      private Encoding Encoding { get; set; }

      #endregion
   }
}
