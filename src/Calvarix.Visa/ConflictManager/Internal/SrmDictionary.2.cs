/*
 * Maps each VISA implementation to its resource manager. The first Dispose(true) disposes every
 * stored manager and sets the flag, so later calls do nothing. Dispose(false) does nothing, and
 * the entries stay in the dictionary.
 */
using System;
using System.Collections.Generic;

namespace Calvarix.Visa.ConflictManager.Internal
{
    internal class SrmDictionary : Dictionary<VisaImplementation, IResourceManager>, IDisposable
    {
        private bool _disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                foreach (var srm in Values)
                {
                    srm.Dispose();
                }

                _disposed = true;
            }
        }
    }
}
