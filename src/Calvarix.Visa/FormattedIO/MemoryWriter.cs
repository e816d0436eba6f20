/*
 * Collects written chars, strings and bytes in a growing MemoryStream and hands them back as a
 * byte array or an ASCII-decoded string. All writes append at the stream's Position, which is kept
 * at the end because nothing seeks backwards. The flush flags are accepted but ignored. Flushing
 * and a write buffer size are not supported.
 */
namespace Calvarix.Visa.FormattedIO
{
   #region using directives

   using System;
   using System.IO;
   using System.Text;

   #endregion

   internal sealed class MemoryWriter : IBufferedWriter
   {
      #region construction

      internal MemoryWriter()
      {
         Stream = new MemoryStream();
         Encoding = new ASCIIEncoding();
         SyncRoot = new object();
      }

      #endregion

      #region methods

      public override string ToString()
      {
         lock (SyncRoot)
         {
            // GetBuffer can be longer than the written data, so Position limits decoding to the
            // bytes actually written.
            return Encoding.GetString(Stream.GetBuffer(), 0, (int) Stream.Position);
         }
      }

      public byte[] ToByteArray()
      {
         lock (SyncRoot)
         {
            // The copy is sized by Position, so unused capacity in the stream's buffer is left
            // out. When nothing has been written, an empty array is returned.
            var buffer = new byte[Stream.Position];
            if (Stream.Position > 0)
            {
               BufferUtility.BlockCopy(Stream.GetBuffer(), 0, buffer, 0, Stream.Position);
            }

            return buffer;
         }
      }

      public void Write(char value, bool flush)
      {
         var data = new char[1] {value};
         // Encodes with ASCII, the same encoding ToString uses to decode.
         var buffer = Encoding.GetBytes(data);
         Write(buffer, flush);
      }

      public void Write(byte value, bool flush)
      {
         var data = new byte[1] {value};
         Write(data, flush);
      }

      public void Write(string data, bool flush)
      {
         var buffer = Encoding.GetBytes(data);
         Write(buffer, flush);
      }

      public void Write(byte[] data, bool flush)
      {
         if (data == null)
         {
            throw new ArgumentNullException(nameof(data));
         }

         Write(data, 0, data.Length, flush);
      }

      public void Write(byte[] data, long index, long count, bool flush)
      {
         if (data == null)
         {
            throw new ArgumentNullException(nameof(data));
         }

         // These checks only keep the values castable to int. MemoryStream.Write itself checks
         // them against the array's length.
         if ((index < 0) || (index > int.MaxValue))
         {
            throw new ArgumentOutOfRangeException(nameof(index));
         }

         if ((count < 0) || (count > int.MaxValue))
         {
            throw new ArgumentOutOfRangeException(nameof(count));
         }

         Stream.Write(data, (int) index, (int) count);
      }

      public unsafe void Write(byte* pData, long index, long count, bool flush)
      {
         // A zero count returns before any argument checks, so a null pointer is accepted here.
         if (count == 0)
         {
            return;
         }

         if (pData == null)
         {
            throw new ArgumentNullException(nameof(pData));
         }

         if (index < 0)
         {
            throw new ArgumentOutOfRangeException(nameof(index));
         }

         if (count < 0)
         {
            throw new ArgumentOutOfRangeException(nameof(count));
         }

         lock (SyncRoot)
         {
            // Grows the stream first so that its internal buffer has room for the copy through the
            // pointer. For example, with length 4 and count 3, the length becomes 7 and bytes land
            // at offsets 4 to 6.
            Stream.SetLength(Stream.Length + count);
            fixed (byte* pBuffer = Stream.GetBuffer())
            {
               BufferUtility.BlockCopy(pData, index, pBuffer, Stream.Position, count);
               Stream.Position += count;
            }
         }
      }

      public void FlushWrite(bool sendEnd)
      {
         // Written data stays in memory, so there is nothing to flush and this always throws.
         throw new NotSupportedException();
      }

      #endregion

      #region properties

      public long WriteBufferSize
      {
         // The stream grows as needed, so there is no fixed write buffer size to get or set.
         get => throw new NotSupportedException();
         set => throw new NotSupportedException();
      }

      public object SyncRoot { get; }

      private Encoding Encoding { get; set; }

      private MemoryStream Stream { get; set; }

      #endregion
   }
}
