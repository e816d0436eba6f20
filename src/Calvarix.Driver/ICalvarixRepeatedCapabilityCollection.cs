using System.Collections.Generic;

namespace Calvarix.Driver
{
    /// <summary>
    /// Represents a collection of repeated capabilities
    /// </summary>
    public interface ICalvarixRepeatedCapabilityCollection<T> : System.Collections.Generic.IEnumerable<T> where T:ICalvarixRepeatedCapabilityIdentification
    {
        /// <summary>
        /// The count of items in the collection
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets an item from the collection by name (case insensitive)
        /// </summary>
        /// <param name="name">A string that is the name (case insensitive) of the item</param>
        /// <returns>Returns the item or null if not found</returns>
        T this[string name] {get;}
    }
}
