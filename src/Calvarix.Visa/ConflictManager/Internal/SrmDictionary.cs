/*
 * Maps implementations to resource managers and owns the values: disposing the dictionary calls
 * Dispose on each stored manager. Keys match when both HandlerId and ApiType are equal.
 */
using System;
using System.Collections.Generic;

namespace Calvarix.Visa.ConflictManager.Internal
{
    /// <summary>Maps VisaImplementation objects to IResourceManager objects for maximum performance.</summary>
    internal class SrmDictionary :
        Dictionary<VisaImplementation, IResourceManager>, IDisposable
    {
        private bool _disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing. With disposing false nothing is
            // released, and the entries stay in the dictionary after disposal.
            if (disposing && !_disposed)
            {
                foreach (IResourceManager manager in Values)
                {
                    manager.Dispose();
                }
                _disposed = true;
            }
        }
    }
}
