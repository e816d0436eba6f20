using System;
using System.Collections.Generic;

namespace Calvarix.Visa
{
    /// <summary>A vendor's resource manager, created by <see cref="GlobalResourceManager"/>.</summary>
    public interface IResourceManager :
        IDisposable
    {
        /// <summary>Finds the resources matching a VISA search expression.</summary>
        IEnumerable<string> Find(string pattern);

        /// <summary>Parses a resource name.</summary>
        ParseResult Parse(string resourceName);

        /// <summary>Opens a session to a resource.</summary>
        IVisaSession Open(string resourceName, AccessModes accessModes, int timeoutMilliseconds, out ResourceOpenStatus openStatus);
    }
}
