using System;

namespace Calvarix.Visa.FormattedIO
{
    /// <summary>
    /// Provides reusable array utility functions.
    /// </summary>
    public static class ArrayUtility
    {
        /// <summary>
        /// Resizes an array to a new size.
        /// </summary>
        /// <typeparam name="T">The array element type.</typeparam>
        /// <param name="array">The array to resize.</param>
        /// <param name="newSize">The new size of the array.</param>
        public static void Resize<T>(ref T[] array, long newSize)
        {
            // Rejected before any allocation, so on failure the caller's array reference is left
            // unchanged.
            if (newSize < 0)
            {
                throw new ArgumentOutOfRangeException("newSize");
            }

            // A null array is treated as empty: a new array of newSize default elements is
            // allocated.
            if (array == null)
            {
                array = new T[newSize];
            }
            else if (array.LongLength != newSize)
            {
                T[] newArray = new T[newSize];
                // Copies only the overlap. Shrinking 10 to 4 keeps elements 0-3, and growing 4 to
                // 10 leaves elements 4-9 at default(T).
                Array.Copy(array, 0, newArray, 0, array.LongLength > newSize ? newSize : array.LongLength);
                array = newArray;
            }
        }
    }
}
