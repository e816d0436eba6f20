/*
 * Describes one installed implementation as read from the table, identified by HandlerId together
 * with ApiType. Every field except Enabled is set once in the constructor. Enabled is not stored:
 * each get or set opens a new ConflictManager, queries or changes the table through it, and
 * disposes it.
 */
using System;

namespace Calvarix.Visa.ConflictManager
{
    /// <summary>Complete information about any installed VISA implementation.</summary>
    public sealed class VisaImplementation :
        IEquatable<VisaImplementation>
    {
        /// <summary>Gets the API type of this VISA.</summary>
        public ApiType ApiType { get; private set; }

        /// <summary>
        /// Gets the comments about this implementation.
        /// </summary>
        public string Comments { get; private set; }

        /// <summary>
        /// Gets or set whether the VISA is enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                using ConflictManager manager = new();
                // Uses its own manager, so it works without any manager the caller holds, and it
                // throws whatever that constructor or lookup throws.
                return manager.IsVisaEnabled(this);
            }
            set
            {
                using ConflictManager manager = new();
                // The manager is disposed right after the change; nothing here flushes the table
                // to disk.
                manager.EnableDisableVisa(this, value);
            }
        }

        /// <summary>
        /// Gets the name of the VISA implementation.
        /// </summary>
        public string FriendlyName { get; private set; }

        /// <summary>
        /// Gets the GUID that identifies the VISA implementation.
        /// </summary>
        public Guid HandlerId { get; private set; }

        /// <summary>
        /// Gets the location of the VISA implementation's components.
        /// </summary>
        public string Location { get; private set; }

        /// <summary>
        /// Gets the identifier of the VISA implementation's manufacturers.
        /// </summary>
        public int ResourceManufacturerId { get; private set; }

        /// <summary>Initialize a new instance of the VisaImplementation class.</summary>
        /// <param name="handlerId">Specifies the GUID that identifies the VISA implementation.</param>
        /// <param name="resourceManufacturerId">Specifies the identifier of the VISA implementation's manufacturers.</param>
        /// <param name="location">Specifies the location of the VISA implementation's components.</param>
        /// <param name="friendlyName">Specifies the name of the VISA implementation.</param>
        /// <param name="comments">Specifies the comments about this implementation.</param>
        /// <param name="apiType">Specifies the API type of this VISA.</param>
        public VisaImplementation(Guid handlerId, int resourceManufacturerId, string location,
            string friendlyName, string comments, ApiType apiType)
        {
            HandlerId = handlerId;
            ResourceManufacturerId = resourceManufacturerId;
            Location = location;
            FriendlyName = friendlyName;
            Comments = comments;
            ApiType = apiType;
        }

        /// <summary>Compares two VisaImplementation objects for equality.</summary>
        /// <param name="visa1">Specifies one of the VISA implementations.</param>
        /// <param name="visa2">Specifies the other VISA implementation.</param>
        /// <returns>True if the VISA implementations have the same HandlerId, false if they do not.</returns>
        public static bool operator ==(VisaImplementation visa1, VisaImplementation visa2)
        {
            // Two nulls are equal, and a null left side against a non-null right is unequal.
            // Otherwise Equals decides.
            if (ReferenceEquals(visa1, null) && ReferenceEquals(visa2, null))
            {
                return true;
            }
            if (ReferenceEquals(visa1, null))
            {
                return false;
            }
            return visa1.Equals(visa2);
        }

        /// <summary>Compares two VisaImplementation objects for equality.</summary>
        /// <param name="visa1">Specifies one of the VISA implementations.</param>
        /// <param name="visa2">Specifies the other VISA implementation.</param>
        /// <returns>True if the VISA implementations have different HandlerIds, false if they do not.</returns>
        public static bool operator !=(VisaImplementation visa1, VisaImplementation visa2)
        {
            return (!(visa1 == visa2));
        }

        /// <summary>Compares the value of the VISA implementation with the specified object.</summary>
        /// <param name="o">Specifies an object to compare to this object.</param>
        /// <returns>True if both objects are VISA implementations and have the same HandlerId, false otherwise.</returns>
        public override bool Equals(object o)
        {
            if (ReferenceEquals(o, null) || o.GetType() != GetType())
            {
                return false;
            }
            return Equals((VisaImplementation)o);
        }

        /// <summary>Returns the hash code for this instance.</summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Hashes only HandlerId. Equals also compares ApiType, so two instances that differ
            // only in API type share a hash but still compare unequal.
            return HandlerId.GetHashCode();
        }

        /// <summary>Compares the value of the VISA implementation with another.</summary>
        /// <param name="other">Specifies the VISA implementation to compare to this one.</param>
        /// <returns>True if the VISA implementations have the same HandlerId, false otherwise.</returns>
        public bool Equals(VisaImplementation? other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Equal only when both the GUID and the API type match; SrmDictionary keys depend on
            // this rule.
            return HandlerId.CompareTo(other.HandlerId) == 0 &&
                ApiType == other.ApiType;
        }
    }
}
