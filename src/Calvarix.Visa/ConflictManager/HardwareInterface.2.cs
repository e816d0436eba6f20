using System;

namespace Calvarix.Visa.ConflictManager
{
    /// <summary>
    /// Represents a hardware interface.
    /// </summary>
    public sealed class HardwareInterface : IEquatable<HardwareInterface>
    {
        /// <summary>
        /// Gets the interface or session number.
        /// </summary>
        public short Number { get; private set; }

        /// <summary>
        /// Gets the resource class.
        /// </summary>
        public string ResourceClass { get; private set; }

        /// <summary>
        /// Gets the interface type.
        /// </summary>
        public int Type { get; private set; }

        /// <summary>
        /// Constructs a new instance of the <see cref="HardwareInterface"/> class.
        /// </summary>
        /// <param name="type">The interface type.</param>
        /// <param name="number">The interface or session number.</param>
        /// <param name="resourceClass">The resource class.</param>
        public HardwareInterface(int type, short number, string resourceClass)
        {
            Type = type;
            Number = number;
            // Upper-cased once here so Equals and GetHashCode treat resource classes
            // case-insensitively. A null resourceClass throws NullReferenceException at this
            // point.
            ResourceClass = resourceClass.ToUpper();
        }

        /// <summary>
        /// Indicates whether HardwareInterface objects are equal.
        /// </summary>
        /// <param name="intf1">The first HardwareInterface.</param>
        /// <param name="intf2">The second HardwareInterface.</param>
        /// <returns>True if the objects are equal, false otherwise.</returns>
        public static bool operator ==(HardwareInterface intf1, HardwareInterface intf2)
        {
            // Two nulls count as equal. ReferenceEquals is used because == here would recurse into
            // this operator.
            if (ReferenceEquals(intf1, null) && ReferenceEquals(intf2, null))
            {
                return true;
            }

            // Only the left side needs a null check, because Equals(HardwareInterface) already
            // returns false for a null right side.
            if (ReferenceEquals(intf1, null))
            {
                return false;
            }

            return intf1.Equals(intf2);
        }

        /// <summary>
        /// Indicates whether HardwareInterface objects are not equal.
        /// </summary>
        /// <param name="intf1">The first HardwareInterface.</param>
        /// <param name="intf2">The second HardwareInterface.</param>
        /// <returns>True if the objects are not equal, false otherwise.</returns>
        public static bool operator !=(HardwareInterface intf1, HardwareInterface intf2)
        {
            return !(intf1 == intf2);
        }

        /// <summary>
        /// Indicates whether HardwareInterface object is equal to the specified object.
        /// </summary>
        /// <param name="o">The object to compare.</param>
        /// <returns>True if the HardwareInterface is equal, false otherwise.</returns>
        public override bool Equals(object o)
        {
            // If the object is null or not of the same type, return false
            if (ReferenceEquals(null, o) || o.GetType() != GetType())
            {
                // An exact runtime type match is required. The class is sealed, so this only
                // rejects objects of other types.
                return false;
            }

            return Equals((HardwareInterface)o);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            int hash = ResourceClass.GetHashCode();
            // Packs Type into the low bits and Number into bits 16 and up, then XORs that into the
            // resource class hash. For example, Type 1 and Number 2 give 0x00020001. Equal
            // instances have equal fields, so their hashes match.
            hash ^= Type | Number << 16;
            return hash;
        }

        /// <summary>
        /// Indicates whether HardwareInterface object is equal to the specified HardwareInterface object.
        /// </summary>
        /// <param name="other">The other HardwareInterface to compare.</param>
        /// <returns>True if the HardwareInterfaces are equal, false otherwise.</returns>
        public bool Equals(HardwareInterface other)
        {
            // If the parameter is null, return false
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            // Check if the objects are the same reference
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // return true if the fields match:
            return Number == other.Number && ResourceClass == other.ResourceClass && Type == other.Type;
        }
    }
}
