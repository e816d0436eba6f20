using System;

namespace Calvarix.Driver
{
    /// <summary>
    /// Returns identification information about the component.
    /// </summary>
    public interface ICalvarixComponentIdentity
    {
        /// <summary>
        /// Contains a brief human-readable description of the component.
        /// </summary>
        String Description { get; }

        /// <summary>
        /// Contains the revision information for the component.
        /// </summary>
        String Revision { get; }

        /// <summary>
        /// Contains the name of the vendor that supplies the component.
        /// </summary>
        String Vendor { get; }
        
    }
}
