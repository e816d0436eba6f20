/*
 * Reports the byte width of the primitive numeric types and reverses byte order in place for 2-,
 * 4- and 8-byte values. Each width has a pointer form and a whole-array form, both of which reject
 * null. It also has an offset form that does the swapping without that check. The array-wide
 * methods first check that the length is a multiple of the width, then walk the array in steps of
 * that width, calling the offset form.
 */
using System.Globalization;

namespace Calvarix.Visa.FormattedIO;

/// <summary>Provides byte-size and byte-order swapping helpers for numeric data.</summary>
internal static class ByteUtility
{
    /// <summary>Specifies the byte size of the specified numeric element.</summary>
    /// <typeparam name="T">The element type of the array.</typeparam>
    /// <returns>The byte size of the specified element.</returns>
    public static int SizeOfNumeric<T>() where T : struct
    {
        // Passes the generic argument on to the Type-based overload. The struct constraint still
        // lets bool or decimal through, and those throw there.
        return SizeOfNumeric(typeof(T));
    }

    /// <summary>Specifies the byte size of the specified numeric element.</summary>
    /// <returns>The byte size of the specified element.</returns>
    public static int SizeOfNumeric(Type type)
    {
        // Type.GetTypeCode reports an enum's underlying type, so an enum backed by Int32 gets 4.
        // Boolean, Char, Decimal, DateTime and every other code reach the default branch.
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.SByte:
            case TypeCode.Byte:
                return 1;
            case TypeCode.Int16:
            case TypeCode.UInt16:
                return 2;
            case TypeCode.Int32:
            case TypeCode.UInt32:
                return 4;
            case TypeCode.Int64:
            case TypeCode.UInt64:
                return 8;
            // The floating-point types follow the same width rule as the integers: 4 bytes for
            // Single and 8 for Double.
            case TypeCode.Single:
                return 4;
            case TypeCode.Double:
                return 8;
            default:
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.UnexpectedDataType, type.Name));
        }
    }

    /// <summary>Swaps the bytes of the two bytes at the specified location, reversing their order.</summary>
    /// <param name="pData">
    /// The pointer to the first of the two bytes to be swapped.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="pData" /> is null.</exception>
    public static unsafe void SwapTwoBytes(void* pData)
    {
        if (pData == null)
            throw new ArgumentNullException(nameof(pData));
        // Only null is checked, so the caller must guarantee two writable bytes at pData.
        byte* pPos = (byte*)pData;
        // Example: bytes 0x12 0x34 become 0x34 0x12.
        byte temp = *pPos;
        *pPos = pPos[1];
        pPos[1] = temp;
    }

    /// <summary>Swaps the bytes of the two bytes at the specified location, reversing their order.</summary>
    /// <param name="data">
    /// The byte array containing the bytes to be swapped.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="data" /> is null.</exception>
    public static void SwapTwoBytes(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));
        // Swaps the first two bytes only. A one-byte array throws IndexOutOfRangeException from
        // the offset form before anything changes.
        ByteUtility.SwapTwoBytes(data, 0);
    }

    /// <summary>Swaps the bytes of the two bytes at the specified location and offset, reversing their order.</summary>
    /// <param name="data">
    /// The byte array containing the bytes to be swapped.
    /// </param>
    /// <param name="offset">
    /// The byte offset of the first byte in the byte array.
    /// </param>
    public static void SwapTwoBytes(byte[] data, int offset)
    {
        // There is no null or range check here. Both bytes are read before any write, so an
        // out-of-range offset throws with the array unchanged.
        byte temp = data[offset];
        data[offset] = data[offset + 1];
        data[offset + 1] = temp;
    }

    /// <summary>Swaps the bytes of the four bytes at the specified location, reversing their order.</summary>
    /// <param name="pData">
    /// The pointer to the first of the four bytes to be swapped.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="pData" /> is null.</exception>
    public static unsafe void SwapFourBytes(void* pData)
    {
        if (pData == null)
            throw new ArgumentNullException(nameof(pData));
        // The caller must supply four writable bytes. The outer pair is swapped first, then the
        // inner pair.
        byte* pPos = (byte*)pData;
        // Example: 0x01 0x02 0x03 0x04 becomes 0x04 0x03 0x02 0x01 after swapping positions 0 and
        // 3, then 1 and 2.
        byte temp = *pPos;
        *pPos = pPos[3];
        pPos[3] = temp;
        temp = pPos[1];
        pPos[1] = pPos[2];
        pPos[2] = temp;
    }

    /// <summary>Swaps the bytes of the four bytes at the specified location, reversing their order.</summary>
    /// <param name="data">
    /// The byte array containing the bytes to be swapped.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="data" /> is null.</exception>
    public static void SwapFourBytes(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));
        // Needs at least four bytes. A shorter array throws from the offset form before any byte
        // changes.
        ByteUtility.SwapFourBytes(data, 0);
    }

    /// <summary>Swaps the bytes of the four bytes at the specified location and offset, reversing their order.</summary>
    /// <param name="data">
    /// The byte array containing the bytes to be swapped.
    /// </param>
    /// <param name="offset">
    /// The byte offset of the first byte in the byte array.
    /// </param>
    public static void SwapFourBytes(byte[] data, int offset)
    {
        // Index offset + 3, the highest one used, is read before the first write. An offset within
        // three bytes of the end therefore throws with the array unchanged, and a negative offset
        // throws on the very first read.
        byte temp = data[offset];
        data[offset] = data[offset + 3];
        data[offset + 3] = temp;
        temp = data[offset + 1];
        data[offset + 1] = data[offset + 2];
        data[offset + 2] = temp;
    }

    /// <summary>Swaps the bytes of the eight bytes at the specified location, reversing their order.</summary>
    /// <param name="pData">
    /// The pointer to the first of the eight bytes to be swapped.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="pData" /> is null.</exception>
    public static unsafe void SwapEightBytes(void* pData)
    {
        if (pData == null)
            throw new ArgumentNullException(nameof(pData));
        // Four swaps pair positions 0-7, 1-6, 2-5 and 3-4, fully reversing the eight bytes. The
        // caller must provide eight writable bytes.
        byte* pPos = (byte*)pData;
        byte temp = *pPos;
        *pPos = pPos[7];
        pPos[7] = temp;
        temp = pPos[1];
        pPos[1] = pPos[6];
        pPos[6] = temp;
        temp = pPos[2];
        pPos[2] = pPos[5];
        pPos[5] = temp;
        temp = pPos[3];
        pPos[3] = pPos[4];
        pPos[4] = temp;
    }

    /// <summary>Swaps the bytes of the eight bytes at the specified location, reversing their order.</summary>
    /// <param name="data">
    /// The byte array containing the bytes to be swapped.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="data" /> is null.</exception>
    public static void SwapEightBytes(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));
        // Needs at least eight bytes. A shorter array throws from the offset form before any byte
        // changes.
        ByteUtility.SwapEightBytes(data, 0);
    }

    /// <summary>Swaps the bytes of the eight bytes at the specified location and offset, reversing their order.</summary>
    /// <param name="data">
    /// The byte array containing the bytes to be swapped.
    /// </param>
    /// <param name="offset">
    /// The byte offset of the first byte in the byte array.
    /// </param>
    public static void SwapEightBytes(byte[] data, int offset)
    {
        // As in the shorter forms, offset + 7 is read before any write, so a window that runs past
        // the end throws with the array unchanged. Example at offset 8 in a 16-byte array: bytes 8
        // to 15 are reversed and bytes 0 to 7 are untouched.
        byte temp = data[offset];
        data[offset] = data[offset + 7];
        data[offset + 7] = temp;
        temp = data[offset + 1];
        data[offset + 1] = data[offset + 6];
        data[offset + 6] = temp;
        temp = data[offset + 2];
        data[offset + 2] = data[offset + 5];
        data[offset + 5] = temp;
        temp = data[offset + 3];
        data[offset + 3] = data[offset + 4];
        data[offset + 4] = temp;
    }

    /// <summary>Swaps the bytes within each Int16 (two bytes) in the byte array.</summary>
    /// <param name="data">
    /// The byte array containing the bytes to be swapped.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="data" /> is null.</exception>
    /// <exception cref="ArgumentException"><paramref name="data" /> is not aligned on a two (byte) boundary.</exception>
    public static void SwapBytesInt16Array(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));
        // The length check runs before any swap, so an odd length throws with the array unchanged.
        // An empty array passes and is left as is.
        if (data.Length % 2L != 0L)
            throw new ArgumentException(Resources.ByteArraysMustBeMultiplesOfTwo, nameof(data));
        // Example: 0x00 0x01 0x02 0x03 becomes 0x01 0x00 0x03 0x02, with each pair reversed on its
        // own.
        for (int index = 0; index < data.Length; index += 2)
            ByteUtility.SwapTwoBytes(data, index);
    }

    /// <summary>
    /// Swaps the bytes within each
    /// <see cref="T:System.Int32" />
    /// (four bytes) in the byte array.
    /// </summary>
    /// <param name="data">
    /// The byte array containing the bytes to be swapped.
    /// </param>
    /// <exception cref="ArgumentException">
    /// The length of <paramref name="data" /> is  not a multiple of four.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    /// The <paramref name="data" /> array is null.
    /// </exception>
    public static void SwapBytesInt32Array(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));
        if (data.Length % 4L != 0L)
            throw new ArgumentException(Resources.ByteArraysMustBeMultiplesOfFour, nameof(data));
        // Example: eight bytes are handled as two groups starting at 0 and 4, and no byte moves
        // across a group boundary.
        for (int index = 0; index < data.Length; index += 4)
            ByteUtility.SwapFourBytes(data, index);
    }

    /// <summary>
    /// Swaps the bytes within each
    /// <see cref="T:System.Int64" />(eight bytes) in the byte
    /// array.
    /// </summary>
    /// <param name="data">
    /// The byte array containing the bytes to be swapped.
    /// </param>
    /// <exception cref="ArgumentException">
    /// The byte array does not consist of a multiple of eight bytes.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    /// The <paramref name="data" /> is null.
    /// </exception>
    public static void SwapBytesInt64Array(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));
        // As with the other array forms, a length such as 12 throws before any byte changes.
        if (data.Length % 8L != 0L)
            throw new ArgumentException(Resources.ByteArraysMustBeMultiplesOfEight, nameof(data));
        // A 16-byte array is reversed as two separate 8-byte groups, at offsets 0 and 8.
        for (int index = 0; index < data.Length; index += 8)
            ByteUtility.SwapEightBytes(data, index);
    }
}
