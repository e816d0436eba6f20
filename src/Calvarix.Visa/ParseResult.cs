using System;

namespace Calvarix.Visa
{
    /// <summary>
    /// Contains the parsing results for a VISA resource name. 
    /// </summary>
    /// <seealso cref="IResourceManager.Parse"/>
    /// <seealso cref="GlobalResourceManager.Parse(string)"/>
    public class ParseResult : IEquatable<ParseResult>
    {
        /// <summary>
        /// Gets the untouched VISA resource name parsed.
        /// </summary>
        public string OriginalResourceName { get ; private set; }

        /// <summary>
        /// Gets the VISA resource hardware interface type.
        /// </summary>
        public HardwareInterfaceType InterfaceType { get; private set; }

        /// <summary>
        /// Gets the VISA resource hardware interface number.
        /// </summary>
        public int InterfaceNumber { get; private set; }

        /// <summary>
        /// Gets the VISA resource instrument class.
        /// </summary>
        public string ResourceClass { get; private set; }

        /// <summary>
        /// Gets the VISA resource expanded unaliased name.
        /// </summary>
        public string ExpandedUnaliasedName { get; private set; }

        /// <summary>
        /// Gets the VISA resource alias if defined.
        /// </summary>
        public string AliasIfExists { get; private set; }

        /// <summary>
        /// Initializes the data structure that contains the parsing results for a VISA resource name.
        /// </summary>
        /// <param name="originalResourceName">The resource name passed in.</param>
        /// <param name="interfaceType">VISA hardware interface type enum.</param>
        /// <param name="interfaceNumber">The board number for the given interface.</param>
        /// <param name="resourceClass">An identification string that describes the resource access and function (for example, INSTR or INTFC). </param>
        /// <param name="expandedUnaliasedName">The fully expanded version of the resource name passed in (no aliases, etc.).</param>
        /// <param name="aliasIfExists">If the resource is a valid alias, the original resource name passed in is returned; otherwise, NULL is returned.</param>
        public ParseResult(string originalResourceName, HardwareInterfaceType interfaceType, short interfaceNumber, string resourceClass, string expandedUnaliasedName, string aliasIfExists)
        {
            this.OriginalResourceName = originalResourceName;
            this.InterfaceType = interfaceType;
            this.InterfaceNumber = interfaceNumber;
            this.ResourceClass = resourceClass;
            this.ExpandedUnaliasedName = expandedUnaliasedName;
            this.AliasIfExists = aliasIfExists;
        }

        internal ParseResult()
        {
            this.OriginalResourceName = String.Empty;
            this.InterfaceType = HardwareInterfaceType.Custom;
            // -1 marks an unset interface number.
            this.InterfaceNumber = -1;
            this.ResourceClass = String.Empty;
            this.ExpandedUnaliasedName = String.Empty;
            this.AliasIfExists = String.Empty;
        }

        #region IEquatable implementations

        /// <summary>
        /// Two nulls compare equal, and a null left side compares unequal to any instance.
        /// </summary>
        public static bool operator ==(ParseResult parse1, ParseResult parse2)
        {
            if (object.ReferenceEquals(parse1, null) && object.ReferenceEquals(parse2, null))
            {
                return true;
            }

            if (object.ReferenceEquals(parse1, null))
            {
                return false;
            }

            // A non-null left side compares through Equals, which returns false for a null right
            // side.
            return parse1.Equals(parse2);
        }

        public static bool operator !=(ParseResult parse1, ParseResult parse2)
        {
            return !(parse1 == parse2);
        }

        public override bool Equals(object o)
        {
            // if object being passed is null or different types...
            if (Object.ReferenceEquals(null, o) || o.GetType() != GetType())
            {
                return false;
            }

            // at this stage we know that object is of same type as this, so downcast
            return Equals((ParseResult)o);
        }

        public override int GetHashCode()
        {
            // The hash ignores case as equality does, so "GPIB0::1::INSTR" and "gpib0::1::instr"
            // hash alike. A null expanded name throws ArgumentNullException here.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.ExpandedUnaliasedName);
        }

        #endregion IEquatable implementations

        #region IEquatable<T> Members

        public bool Equals(ParseResult other)
        {
            if (object.ReferenceEquals(null, other))
            {
                return false;
            }

            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            // Only the expanded unaliased name decides equality, so an alias and its full name
            // compare equal.
            return String.Equals(this.ExpandedUnaliasedName, other.ExpandedUnaliasedName, StringComparison.OrdinalIgnoreCase);
        }

        #endregion IEquatable<T> Members
    }
}
