/*
 * Declares a buffered writer that takes characters, strings or bytes, flushes on request, and
 * exposes an adjustable buffer size plus a lock object for callers to synchronize on.
 */
#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO
{
    internal interface IBufferedWriter
    {
        void Write(char value, bool flush);
        void Write(string value, bool flush);
        void Write(byte value, bool flush);
        void Write(byte[] data, bool flush);
        void Write(byte[] data, long index, long count, bool flush);
        unsafe void Write(byte* pData, long index, long count, bool flush);
        void FlushWrite(bool sendEnd);
        long WriteBufferSize { get; set; }
        object SyncRoot { get; }
    }
}
