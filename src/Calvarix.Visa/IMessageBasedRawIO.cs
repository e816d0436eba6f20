namespace Calvarix.Visa
{
    /// <summary>Unformatted reads and writes on a message-based session.</summary>
    public interface IMessageBasedRawIO
    {
        /// <summary>Reads up to <paramref name="count"/> bytes into <paramref name="buffer"/> from <paramref name="index"/>.</summary>
        void Read(byte[] buffer, long index, long count, out long actualCount, out ReadStatus readStatus);

        /// <summary>Reads up to <paramref name="count"/> bytes into pinned memory from <paramref name="index"/>.</summary>
        unsafe void Read(byte* buffer, long index, long count, out long actualCount, out ReadStatus readStatus);

        /// <summary>Writes <paramref name="count"/> bytes of <paramref name="buffer"/> from <paramref name="index"/>.</summary>
        void Write(byte[] buffer, long index, long count);

        /// <summary>Writes <paramref name="count"/> bytes of pinned memory from <paramref name="index"/>.</summary>
        unsafe void Write(byte* buffer, long index, long count);
    }
}
