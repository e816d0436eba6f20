/*
 * Reports the byte width of primitive numeric types and reverses byte order in place for 2-, 4-
 * and 8-byte values, given either as a raw pointer or as a byte array with an offset. The
 * whole-array functions first check that the length is a whole multiple of the element width. They
 * then walk the array one element at a time, calling the offset-based swap for each element. The
 * pointer overloads check only for null, so the caller must guarantee that enough bytes are
 * addressable.
 */
using System;
using System.Globalization;
using System.Security;

namespace Calvarix.Visa.FormattedIO
{
    internal static class ByteUtility
    {
        /// <summary>
        /// Forwards to the Type-based overload, so both share one mapping and the same failure on
        /// unsupported types.
        /// </summary>
        public static int SizeOfNumeric<T>()
            where T : struct
        {
            return SizeOfNumeric(typeof(T));
        }

        public static int SizeOfNumeric(Type type)
        {
            // Type.GetTypeCode reports an enum's underlying integral type, so enums resolve to
            // that type's width.
            TypeCode type_code = Type.GetTypeCode(type);
            // Signed and unsigned variants of a width share a case, because only the size matters
            // here.
            switch (type_code)
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                    return sizeof(byte);

                case TypeCode.Int16:
                case TypeCode.UInt16:
                    return sizeof(short);

                case TypeCode.Int32:
                case TypeCode.UInt32:
                    return sizeof(int);

                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return sizeof(long);

                case TypeCode.Single:
                    return sizeof(float);
                
                case TypeCode.Double:
                    return sizeof(double);

                // Char, Boolean, Decimal, String and any other non-numeric code end up here and
                // throw ArgumentException naming the type.
                default:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.UnexpectedDataType, type.Name));
            }
        }

        #region SwapBytes Non-array Functions

        /// <summary>
        /// Requires two writable bytes at pData; nothing beyond the null check verifies this.
        /// </summary>
        [SuppressUnmanagedCodeSecurity]
        public static unsafe void SwapTwoBytes(void* pData)
        {
            if (pData == null)
            {
                throw new ArgumentNullException("pData");
            }

            byte* pByteData = (byte*)pData;
            byte tempByte = *pByteData;
            *pByteData = *(pByteData + 1);
            *(pByteData + 1) = tempByte;
        }

        /// <summary>
        /// Reverses only the first two bytes; any bytes after index 1 are left untouched.
        /// </summary>
        public static void SwapTwoBytes(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            ByteUtility.SwapTwoBytes(data, 0);
        }

        /// <summary>
        /// Relies on normal array indexing, so an offset where offset + 1 falls outside the array
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static void SwapTwoBytes(byte[] data, int offset)
        {
            byte tempByte = data[offset];
            data[offset] = data[offset + 1];
            data[offset + 1] = tempByte;
        }

        [SuppressUnmanagedCodeSecurity]
        public static unsafe void SwapFourBytes(void* pData)
        {
            if (pData == null)
            {
                throw new ArgumentNullException("pData");
            }

            byte* pByteData = (byte*)pData;
            // Mirrors the outer pair, then the inner pair: bytes 01 02 03 04 become 04 03 02 01.
            byte tempByte = *pByteData;
            *(pByteData + 0) = *(pByteData + 3);
            *(pByteData + 3) = tempByte;

            tempByte = *(pByteData + 1);
            *(pByteData + 1) = *(pByteData + 2);
            *(pByteData + 2) = tempByte;
        }

        public static void SwapFourBytes(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            ByteUtility.SwapFourBytes(data, 0);
        }

        public static void SwapFourBytes(byte[] data, int offset)
        {
            byte tempByte = data[offset + 0];
            data[offset + 0] = data[offset + 3];
            data[offset + 3] = tempByte;

            tempByte = data[offset + 1];
            data[offset + 1] = data[offset + 2];
            data[offset + 2] = tempByte;
        }

        [SuppressUnmanagedCodeSecurity]
        public static unsafe void SwapEightBytes(void* pData)
        {
            if (pData == null)
            {
                throw new ArgumentNullException("pData");
            }

            byte* pByteData = (byte*)pData;
            // Each byte k is exchanged with byte 7 - k, four exchanges in all, which fully
            // reverses the eight bytes.
            byte tempByte = *pByteData;
            *(pByteData + 0) = *(pByteData + 7);
            *(pByteData + 7) = tempByte;

            tempByte = *(pByteData + 1);
            *(pByteData + 1) = *(pByteData + 6);
            *(pByteData + 6) = tempByte;

            tempByte = *(pByteData + 2);
            *(pByteData + 2) = *(pByteData + 5);
            *(pByteData + 5) = tempByte;

            tempByte = *(pByteData + 3);
            *(pByteData + 3) = *(pByteData + 4);
            *(pByteData + 4) = tempByte;
        }

        public static void SwapEightBytes(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            SwapEightBytes(data, 0);
        }

        public static void SwapEightBytes(byte[] data, int offset)
        {
            // Example: 01 02 03 04 05 06 07 08 starting at offset becomes 08 07 06 05 04 03 02 01;
            // bytes outside offset..offset+7 are unchanged.
            byte tempByte = data[offset + 0];
            data[offset + 0] = data[offset + 7];
            data[offset + 7] = tempByte;

            tempByte = data[offset + 1];
            data[offset + 1] = data[offset + 6];
            data[offset + 6] = tempByte;

            tempByte = data[offset + 2];
            data[offset + 2] = data[offset + 5];
            data[offset + 5] = tempByte;

            tempByte = data[offset + 3];
            data[offset + 3] = data[offset + 4];
            data[offset + 4] = tempByte;
        }

        #endregion

        #region SwapBytes Array Functions

        // Swap bytes in an Int16 Array
        public static void SwapBytesInt16Array(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // An odd length would leave a final byte with no partner, so the length is rejected
            // before any byte is changed.
            if (data.LongLength % 2 != 0)
            {
                throw new ArgumentException(Resources.ByteArraysMustBeMultiplesOfTwo, "data");
            }

            // Each two-byte element is reversed independently: 12 34 56 78 becomes 34 12 78 56,
            // not one reversal of the whole array.
            for (int i = 0; i < data.LongLength; i += 2)
            {
                ByteUtility.SwapTwoBytes(data, i);
            }
        }

        // Swap bytes in an Int32 or UInt32 Array
        public static void SwapBytesInt32Array(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // A length of zero passes this check, and the loop then does nothing.
            if (data.LongLength % 4 != 0)
            {
                throw new ArgumentException(Resources.ByteArraysMustBeMultiplesOfFour, "data");
            }

            // Steps by four bytes, so 01 02 03 04 05 06 07 08 becomes 04 03 02 01 08 07 06 05.
            for (int i = 0; i < data.LongLength; i += 4)
            {
                ByteUtility.SwapFourBytes(data, i);
            }
        }

        // Swap bytes in an Int64 or UInt64 or Double Array
        public static void SwapBytesInt64Array(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (data.LongLength % 8 != 0)
            {
                throw new ArgumentException(Resources.ByteArraysMustBeMultiplesOfEight, "data");
            }

            // Steps by eight bytes; each element's bytes are reversed on their own, and elements
            // keep their order in the array.
            for (int i = 0; i < data.LongLength; i += 8)
            {
                ByteUtility.SwapEightBytes(data, i);
            }
        }
        #endregion
    }
}
