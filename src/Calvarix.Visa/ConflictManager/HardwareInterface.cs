/*
 * Identifies one interface row of the table by interface type, board number and resource class.
 * Equality and hashing cover all three fields, so an instance read back from the API can be found
 * with IndexOf or used as a dictionary key.
 */
using System;

namespace Calvarix.Visa.ConflictManager
{
    /// <summary>Contains information about an interface.</summary>
    public sealed class HardwareInterface :
        IEquatable<HardwareInterface>
    {
        /// <summary>
        /// Gets or sets the hardware interface number otherwise known as
        /// the board index (Example 0 for Gpib0).
        /// </summary>
        public short Number { get; private set; }
        /// <summary>
        /// Gets or sets the resource class of the device which is usually the word
        /// INSTR.
        /// </summary>
        public string ResourceClass { get; private set; }
        /// <summary>
        /// Gets or sets the class of the hardware interface (Example: Gpib).
        /// </summary>
        public int Type { get; private set; }

        /// <summary>Initializes an instance of a hardware interface.</summary>
        /// <param name="type">Specifies the class of the hardware Interface.</param>
        /// <param name="number">Specifies the number of the hardware interface for this class.</param>
        /// <param name="resourceClass">Specifies the resource class for the hardware interface.</param>
        public HardwareInterface(int type, short number, string resourceClass)
        {
            Type = type;
            Number = number;
            // Upper-casing here makes matching case-insensitive, so "instr" and "INSTR" compare
            // equal; a null resourceClass throws NullReferenceException.
            ResourceClass = resourceClass.ToUpper();
        }

        /// <summary>Compares two HardwareInterface objects for equality.</summary>
        /// <param name="intf1">Specifies one of the hardware interfaces.</param>
        /// <param name="intf2">Specifies the other hardware interface.</param>
        /// <returns>True if the hardware interfaces are equivalent, false otherwise.</returns>
        public static bool operator ==(HardwareInterface intf1, HardwareInterface intf2)
        {
            // Two nulls are equal, and a null left side against a non-null right is unequal.
            // Otherwise Equals handles a null right side.
            if (ReferenceEquals(intf1, null) && ReferenceEquals(intf2, null))
            {
                return true;
            }
            if (ReferenceEquals(intf1, null))
            {
                return false;
            }
            return intf1.Equals(intf2);
        }

        /// <summary>Compares two HardwareInterface objects for equality.</summary>
        /// <param name="intf1">Specifies one of the hardware interfaces.</param>
        /// <param name="intf2">Specifies the other hardware interface.</param>
        /// <returns>True if the hardware interfaces are different, false if they are equivalent.</returns>
        public static bool operator !=(HardwareInterface intf1, HardwareInterface intf2)
        {
            return (!(intf1 == intf2));
        }

        /// <summary>Compares the value of the interface with the specified object.</summary>
        /// <param name="o">Specifies an object to compare to this object.</param>
        /// <returns>True if both objects are hardware interfaces and are equal, false otherwise.</returns>
        public override bool Equals(object o)
        {
            // Checks the exact runtime type; the class is sealed, so only HardwareInterface
            // instances get past this check.
            if (ReferenceEquals(o, null) || o.GetType() != GetType())
            {
                return false;
            }
            return Equals((HardwareInterface)o);
        }

        /// <summary>Returns the hash code for this instance.</summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Type fills the low bits and Number is shifted into the upper 16. For type 1 and
            // number 2 the inner value is 0x20001, which is then XORed with the resource class
            // hash. Equal instances share all three fields, so they hash alike.
            return (ResourceClass.GetHashCode() ^ (Type | (Number << 16)));
        }

        /// <summary>Compares the value of the interface with the specified hardware interface.</summary>
        /// <param name="other">Specifies the hardware interface to compare to this one.</param>
        /// <returns>True if the hardware interfaces are the same, false otherwise.</returns>
        public bool Equals(HardwareInterface? other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Ordinal comparison of the resource class; case was already normalized in the
            // constructor.
            return Number.Equals(other.Number) &&
                String.Equals(ResourceClass, other.ResourceClass) &&
                Type.Equals(other.Type);
        }
    }
}
