/*
 * Copies raw bytes between arrays or pointers, moving the bulk in 8-byte units and the remainder
 * one byte at a time. The array overload checks its arguments, wraps both arrays to get pointers
 * and hands them to the pointer overload, which does the copy.
 */
using System.Globalization;

namespace Calvarix.Visa.FormattedIO;

/// <summary>Provides utility functions for buffers.</summary>
internal static class BufferUtility
{
    /// <summary>Copies a specified number of bytes from a source array starting at a particular offset to a destination array starting at a particular offset.</summary>
    /// <typeparam name="TElement">The element type of the source and destination arrays.</typeparam>
    /// <param name="src">The source buffer.</param>
    /// <param name="srcOffset">The zero-based byte offset into src.</param>
    /// <param name="dst">The destination buffer.</param>
    /// <param name="dstOffset">The zero-based byte offset into dst.</param>
    /// <param name="count">The number of bytes to copy.</param>
    /// <exception cref="ArgumentNullException">src is null or dst is null.</exception>
    /// <exception cref="ArgumentOutOfRangeException">count  is less than 0 or greater than the byte length of src,or count is  greater than the byte length of dst.</exception>
    internal static void BlockCopy<TElement>(TElement[] src, long srcOffset, TElement[] dst, long dstOffset, long count) where TElement : struct
    {
        if (src == null)
            throw new ArgumentNullException(nameof(src));
        if (dst == null)
            throw new ArgumentNullException(nameof(dst));
        if ((count < 0) || (count > Buffer.ByteLength(src)))
            throw new ArgumentOutOfRangeException(nameof(count), string.Format(CultureInfo.CurrentCulture, Resources.ArrayCountOutOfRange, count, (long)Buffer.ByteLength(src)));
        if (count > Buffer.ByteLength(dst))
            throw new ArgumentOutOfRangeException(nameof(count), string.Format(CultureInfo.CurrentCulture, Resources.ArrayCountOutOfRange, count, (long)Buffer.ByteLength(dst)));
        // Returns before any PinnedArray is created, so empty arrays and zero counts never reach
        // the pointer code.
        if ((count == 0) || (src.Length == 0) || (dst.Length == 0))
            return;

        unsafe
        {
            // Both pointers are cast to byte*, so offsets and count are treated as byte counts
            // whatever TElement is. The using blocks end both wrappers right after the copy.
            using (PinnedArray<TElement> pinnedSrc = new(src))
            using (PinnedArray<TElement> pinnedDst = new(dst))
                BlockCopy((byte*)pinnedSrc.Pointer, srcOffset, (byte*)pinnedDst.Pointer, dstOffset, count);
        }
    }

    internal static unsafe void BlockCopy(byte* pSrc, long srcOffset, byte* pDst, long destOffset, long count)
    {
        if (pSrc == null)
            throw new ArgumentNullException(nameof(pSrc));
        if (pDst == null)
            throw new ArgumentNullException(nameof(pDst));

        // Offsets are added in bytes. This overload checks only for null, so the caller must make
        // sure both ranges fit.
        pSrc += srcOffset;
        pDst += destOffset;
        // Example: count 19 gives wordCount 2, so 16 bytes move as two 8-byte values and the tail
        // loop copies the remaining 3 bytes one at a time.
        long wordCount = count / 8L;
        ulong* srcWords = (ulong*)pSrc;
        ulong* dstWords = (ulong*)pDst;
        // The 8-byte reads and writes may be unaligned, since the offsets can be any value.
        for (long index = 0; index < wordCount; ++index)
            dstWords[index] = srcWords[index];
        long bytesCopied = wordCount * 8L;
        count -= bytesCopied;
        pSrc += bytesCopied;
        pDst += bytesCopied;
        for (long index = 0; index < count; ++index)
            pDst[index] = pSrc[index];
    }
}
