using System;
using System.Globalization;
using System.Security;

#pragma warning disable 1591 // suppress warning for missing XML comments in the code

namespace Calvarix.Visa.FormattedIO
{
    /// <summary>
    /// Well-known .NET attribute that skips the runtime's stack walk for unmanaged-code permission
    /// on calls made from this class.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class BufferUtility
    {
        /// <summary>
        /// Only count is range-checked here, against each array's total byte length. Callers must keep
        /// srcOffset and dstOffset within the arrays themselves.
        /// </summary>
        internal static unsafe void BlockCopy<TElement>(TElement[] src, long srcOffset, TElement[] dst, long dstOffset, long count)
            where TElement : struct
        {
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }

            if (dst == null)
            {
                throw new ArgumentNullException("dst");
            }

            if (count < 0 || count > Buffer.ByteLength(src))
            {
                throw new ArgumentOutOfRangeException("count", string.Format(CultureInfo.CurrentCulture, Resources.ArrayCountOutOfRange, count, (long)Buffer.ByteLength(src)));
            }

            if (count > Buffer.ByteLength(dst))
            {
                throw new ArgumentOutOfRangeException("count", string.Format(CultureInfo.CurrentCulture, Resources.ArrayCountOutOfRange, count, (long)Buffer.ByteLength(dst)));
            }

            // An empty copy returns before either array is pinned.
            if (count == 0 || src.LongLength == 0 || dst.LongLength == 0)
            {
                return;
            }

            // do the copy
            using (PinnedArray<TElement> pSrc = new PinnedArray<TElement>(src))
            using (PinnedArray<TElement> pDst = new PinnedArray<TElement>(dst))
            {
                // Both arrays stay pinned until the using blocks end, so the garbage collector
                // cannot move them during the raw pointer copy.
                BufferUtility.BlockCopy((byte*)pSrc.Pointer, srcOffset, (byte*)pDst.Pointer, dstOffset, count);
            }
        }

        /// <summary>
        /// Raw byte copy. Offsets and count are in bytes and are not bounds-checked, so the caller
        /// guarantees both ranges are valid. The copy runs forward, so overlapping ranges with the
        /// destination after the source are not preserved.
        /// </summary>
        internal static unsafe void BlockCopy(byte* pSrc, long srcOffset, byte* pDst, long destOffset, long count)
        {
            if (pSrc == null)
            {
                throw new ArgumentNullException("pSrc");
            }

            if (pDst == null)
            {
                throw new ArgumentNullException("pDst");
            }

            // adjust source and destination pointers for the offsets
            pSrc = pSrc + srcOffset;
            pDst = pDst + destOffset;

            // copy manually using 64-bit (8-byte) indirection as a memcpy optimization
            long bigCount = count / sizeof(ulong);
            ulong* pSrcBig = (ulong*)pSrc;
            ulong* pDstBig = (ulong*)pDst;
            // For example, a count of 19 copies two 8-byte words (16 bytes) here, and the final 3
            // bytes one at a time below.
            for (long i = 0; i < bigCount; i++)
            {
                pDstBig[i] = pSrcBig[i];
            }

            // copy anything left over (difference between count and (sizeof(ulong)*bigCount))
            long half = bigCount * sizeof(ulong);
            count -= half;

            // reset the source and destination pointers
            pSrc += half;
            pDst += half;

            // copy the remaining elements
            for (long i = 0; i < count; i++)
            {
                pDst[i] = pSrc[i];
            }
        }
    }
}
