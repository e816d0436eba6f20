using System;

namespace Calvarix.Visa.ConflictManager
{
    /// <summary>
    /// Represents a VISA implementation.
    /// </summary>
    public sealed class VisaImplementation : IEquatable<VisaImplementation>
    {
        /// <summary>
        /// Gets the API type for the VISA implementation.
        /// </summary>
        public ApiType ApiType { get; private set; }

        /// <summary>
        /// Gets the comments associated with the VISA implementation.
        /// </summary>
        public string Comments { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the VISA implementation is enabled.
        /// </summary>
        public bool Enabled
        {
            // Enabled is not stored on the instance. Each read opens a new ConflictManager,
            // queries the native table and closes it again, so every access costs a native
            // initialize and close.
            get
            {
                using (ConflictManager manager = new ConflictManager())
                {
                    return manager.IsVisaEnabled(this);
                }
            }

            set
            {
                // Each write also runs on its own short-lived manager. This setter never calls
                // FlushConflictFile.
                using (ConflictManager manager = new ConflictManager())
                {
                    manager.EnableDisableVisa(this, value);
                }
            }
        }

        /// <summary>
        /// Gets the friendly name associated with the VISA implementation.
        /// </summary>
        public string FriendlyName { get; private set; }

        /// <summary>
        /// Gets the unique id associated with the VISA implementation.
        /// </summary>
        public Guid HandlerId { get; private set; }

        /// <summary>
        /// Gets the path to the VISA implementation.
        /// </summary>
        public string Location { get; private set; }

        /// <summary>
        /// Gets the resource manufacturer id for the VISA implementation.
        /// </summary>
        public int ResourceManufacturerId { get; private set; }

        /// <summary>
        /// Constructs a new instance of the <see cref="VisaImplementation"/> class.
        /// </summary>
        /// <param name="handlerId">The unique id associated with the VISA implementation.</param>
        /// <param name="resourceManufacturerId">The resource manufacturer id for the VISA implementation.</param>
        /// <param name="location">The path to the VISA implementation.</param>
        /// <param name="friendlyName">The friendly name associated with the VISA implementation.</param>
        /// <param name="comments">The comments associated with the VISA implementation.</param>
        /// <param name="apiType">The API type for the VISA implementation.</param>
        public VisaImplementation(Guid handlerId, int resourceManufacturerId, string location, string friendlyName, string comments, ApiType apiType)
        {
            // Only HandlerId and ApiType take part in equality. Location, names, comments and the
            // manufacturer id are descriptive, and they may differ between instances that compare
            // equal.
            HandlerId = handlerId;
            ResourceManufacturerId = resourceManufacturerId;
            Location = location;
            FriendlyName = friendlyName;
            Comments = comments;
            ApiType = apiType;
        }

        /// <summary>
        /// Indicates whether VisaImplementation objects are equal.
        /// </summary>
        /// <param name="visa1">The first VisaImplementation.</param>
        /// <param name="visa2">The second VisaImplementation.</param>
        /// <returns>True if the objects are equal, false otherwise.</returns>
        public static bool operator ==(VisaImplementation visa1, VisaImplementation visa2)
        {
            // Two nulls count as equal. ReferenceEquals avoids recursing into this operator.
            if (ReferenceEquals(visa1, null) && ReferenceEquals(visa2, null))
            {
                return true;
            }

            // Only the left side needs a null check, because Equals(VisaImplementation) returns
            // false for a null right side.
            if (ReferenceEquals(visa1, null))
            {
                return false;
            }

            return visa1.Equals(visa2);
        }

        /// <summary>
        /// Indicates whether VisaImplementation objects are not equal.
        /// </summary>
        /// <param name="visa1">The first VisaImplementation.</param>
        /// <param name="visa2">The second VisaImplementation.</param>
        /// <returns>True if the objects are not equal, false otherwise.</returns>
        public static bool operator !=(VisaImplementation visa1, VisaImplementation visa2)
        {
            return !(visa1 == visa2);
        }

        /// <summary>
        /// Indicates whether VisaImplementation object is equal to the specified object.
        /// </summary>
        /// <param name="o">The object to compare.</param>
        /// <returns>True if the VisaImplementation is equal, false otherwise.</returns>
        public override bool Equals(object o)
        {
            // If the object is null or not of the same type, return false
            if (ReferenceEquals(null, o) || o.GetType() != GetType())
            {
                // Exact type match is required. The class is sealed, so this only rejects other
                // types.
                return false;
            }

            return Equals((VisaImplementation)o);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Hashes HandlerId alone, which stays consistent with Equals. The same id under two
            // API types gives the same hash, but the two instances remain unequal because Equals
            // also compares ApiType.
            return HandlerId.GetHashCode();
        }

        /// <summary>
        /// Indicates whether VisaImplementation object is equal to the specified VisaImplementation object.
        /// </summary>
        /// <param name="other">The other VisaImplementation to compare.</param>
        /// <returns>True if the VisaImplementations are equal, false otherwise.</returns>
        public bool Equals(VisaImplementation other)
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
            return HandlerId.CompareTo(other.HandlerId) == 0 && ApiType == other.ApiType;
        }
    }
}
