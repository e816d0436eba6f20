/*
 * Resizes an array held by reference, keeping existing elements up to the smaller of the old and
 * new lengths.
 */
namespace Calvarix.Visa.FormattedIO;

/// <summary>
/// Provides helper methods for manipulating arrays.
/// </summary>
public static class ArrayUtility
{
    /// <summary>
    /// Allocates or deallocates memory as needed based on the old array and the new size.
    /// Existing values are preserved.
    /// </summary>
    /// <typeparam name="T">The element type of the array.</typeparam>
    /// <param name="array">The array to grow or shrink and copy the contents to.</param>
    /// <param name="newSize">The size of the new array, in elements.</param>
    /// <exception cref="ArgumentOutOfRangeException">newSize is less than 0.</exception>
    /// <remarks>
    /// If the array is null a new array is allocated. If the array already has the new size,
    /// no memory is allocated and nothing is copied.
    /// </remarks>
    public static void Resize<T>(ref T[]? array, long newSize)
    {
        if (newSize < 0)
            throw new ArgumentOutOfRangeException(nameof(newSize));

        // if the array is null just create the new array and return it.
        if (array == null)
        {
            // With newSize 0 this yields an empty array, and the null case never needs a copy.
            array = new T[newSize];
        }
        else
        {
            // When the length already matches, the caller's array reference is left unchanged.
            if (array.Length != newSize)
            {
                // if the array needs to be re-allocated do it and copy the data.
                T[] newArray = new T[newSize];
                // Example: a 10-element array resized to 4 keeps elements 0 to 3. A 3-element
                // array resized to 8 keeps all three and adds five default values.
                Array.Copy(array, 0, newArray, 0, array.Length > newSize ? newSize : array.Length);
                array = newArray;
            }
        }
    }
}
