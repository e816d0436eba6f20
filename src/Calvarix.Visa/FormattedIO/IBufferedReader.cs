/*
 * Declares a buffered reader that yields characters or bytes, reports end of input through an out
 * flag, can push one byte back, and exposes a lock object and buffer size.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO
{
    internal interface IBufferedReader
    {
        void DiscardCachedException();
        char Read(out bool endOfInput);
        long Read(System.Text.StringBuilder data, long count, bool flush, out bool endOfInput);
        long Read(byte[] data, long index, long count, bool flush, bool isBinary, out bool endOfInput);
        unsafe long Read(byte* pData, long index, long count, bool flush, bool isBinary, out bool endOfInput);
        void UnreadByte();
        void FlushRead(bool isBinary);
        long ReadBufferSize { get; set; }
        object SyncRoot { get; }
    }
}
