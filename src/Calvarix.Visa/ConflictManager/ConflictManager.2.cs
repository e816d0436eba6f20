using System;
using System.Collections.Generic;
using System.Text;
using Calvarix.Visa.ConflictManager.Internal;

namespace Calvarix.Visa.ConflictManager
{
    /// <summary>
    /// Provides access to VISA implementation selection via the Conflict Manager API functionality.
    /// </summary>
    public sealed class ConflictManager : IDisposable
    {
        /// <summary>
        /// Capacity of every non-GUID string buffer passed to the native calls. The native side
        /// writes into these buffers, so this bounds returned paths, names and comments.
        /// </summary>
        private const int kMaxStringSize = 256;
        /// <summary>
        /// 39 characters is enough for a GUID written with braces (38 characters) plus a
        /// terminating null.
        /// </summary>
        private const int kGuidStringSize = 39;
        /// <summary>
        /// The native API reports errors as negative status codes. CheckErrorAndThrow maps these
        /// codes to .NET exceptions. NOT_FOUND is also tested directly wherever absence is a normal
        /// result.
        /// </summary>
        private const int VISACM_ERROR_NOT_FOUND = -1073807343;
        private const int VISACM_ERROR_INVALID_ARGUMENT = -1073807342;
        private const int VISACM_ERROR_RT_CONFLICT = -1073807302;
        private const int VISACM_ERROR_INSUFFICIENT_MEMORY = -1073807300;
        private const int VISACM_ERROR_NULL_PTR = -1073807247;
        private const int VISACM_ERROR_INVALID_PARAMETER = -1073807240;
        /// <summary>
        /// Set once in Dispose. Every public member checks it before touching native state.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Gets or sets a value that indicates whether VISA implementations that are not associated 
        /// with conflicts are recorded in the conflict file. If true, only VISA implementations with 
        /// conflicting hardware interfaces are recorded in the conflict file. Otherwise, all VISA 
        /// implementations are recorded in the conflict file. Default value is false.
        /// </summary>
        public bool StoreConflictsOnly
        {
            get
            {
                CheckDisposedAndThrow();
                // Native flags are ushort, and any non-zero value is read as true.
                ushort storeOnly = 0;
                CheckErrorAndThrow(NativeMethods.VISACM_GetStoreConflictsOnly(ref storeOnly));
                return storeOnly != 0;
            }

            set
            {
                CheckDisposedAndThrow();
                // Sent as 1 or 0, the same ushort flag form the getter reads back.
                ushort storeOnly = (ushort)(value == true ? 1 : 0);
                CheckErrorAndThrow(NativeMethods.VISACM_SetStoreConflictsOnly(storeOnly));
            }
        }

        /// <summary>
        /// Gets the conflict file path.
        /// </summary>
        public string ConflictFilePath
        {
            get
            {
                CheckDisposedAndThrow();
                StringBuilder filename = new StringBuilder(kMaxStringSize);
                CheckErrorAndThrow(NativeMethods.VISACM_GetConflictTableFilename(filename));
                return filename.ToString();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the conflict manager has made changes to the conflict table since 
        /// it was last flushed.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                CheckDisposedAndThrow();
                ushort dirty = 0;
                CheckErrorAndThrow(NativeMethods.VISACM_GetIsDirty(ref dirty));
                return dirty != 0;
            }
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="ConflictManager"/> class.
        /// </summary>
        public ConflictManager()
        {
            // Initialize runs here and VISACM_Close runs in Dispose. This pairs one native open
            // with one close per instance, and a failing initialize throws out of the constructor.
            CheckErrorAndThrow(NativeMethods.VISACM_Initialize());
            _disposed = false;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~ConflictManager()
        {
            // The finalizer path still closes the native session when Dispose is never called.
            Dispose(false);
        }

        #region IDisposable Members

        /// <summary>
        /// Releases any resources consumed by an instance of the <see cref="ConflictManager"/> class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The native close has already run, so finalization is no longer needed.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // This guard makes closing happen once only, even if Dispose is called repeatedly or
            // finalization follows Dispose. The disposing flag is not consulted, so both paths
            // release the same native state.
            if (!_disposed)
            {
                NativeMethods.VISACM_Close();
                _disposed = true;
            }
        }

        #endregion

        /// <summary>
        /// Permanently removes all VISA implementation and hardware interface records from the conflict table.
        /// </summary>
        public void ClearTable()
        {
            CheckDisposedAndThrow();
            CheckErrorAndThrow(NativeMethods.VISACM_ClearEntireTable());
        }

        /// <summary>
        /// Creates a handler for a specific hardware interface and VISA implementation combination.
        /// </summary>
        /// <param name="intf">The hardware interface to create a handler for.</param>
        /// <param name="visa">The VISA implementation to create a handler for.</param>
        /// <param name="type">The handler type.</param>
        public void CreateHandler(HardwareInterface intf, VisaImplementation visa, HandlerType type)
        {
            // Passes an empty string, not null, as the comments.
            CreateHandler(intf, visa, type, "");
        }

        /// <summary>
        /// Creates a handler for a specific hardware interface and VISA implementation combination.
        /// </summary>
        /// <param name="intf">The hardware interface to create a handler for.</param>
        /// <param name="visa">The VISA implementation to create a handler for.</param>
        /// <param name="type">The handler type.</param>
        /// <param name="comments">Comments to associate with the handler.</param>
        public void CreateHandler(HardwareInterface intf, VisaImplementation visa, HandlerType type, string comments)
        {
            CheckDisposedAndThrow();
            // The API type and handler type are sent as short, and the interface type and number
            // as ushort. A Number of -25536 therefore reaches the native side as 40000.
            CheckErrorAndThrow(NativeMethods.VISACM_CreateHandler2(
                (short)visa.ApiType,
                (ushort)intf.Type,
                (ushort)intf.Number,
                intf.ResourceClass.ToString(),
                visa.HandlerId.ToString(),
                (short)type,
                comments));
        }

        /// <summary>
        /// Writes the VISA implementation and hardware interface records to the conflict file on disk.
        /// </summary>
        /// <param name="behavior">The flush behavior.</param>
        public void FlushConflictFile(FlushBehavior behavior)
        {
            bool fileOnDiskWasNewer;
            FlushConflictFile(behavior, out fileOnDiskWasNewer);
        }

        /// <summary>
        /// Writes the VISA implementation and hardware interface records to the conflict file on disk.
        /// </summary>
        /// <param name="behavior">The flush behavior.</param>
        /// <param name="fileOnDiskWasNewer">Indicates whether the file that was or would normally
        /// be overwritten was newer than the one used to initialize the object.</param>
        public void FlushConflictFile(FlushBehavior behavior, out bool fileOnDiskWasNewer)
        {
            CheckDisposedAndThrow();
            ushort olderOnDisk = 0;
            // The native call reports through olderOnDisk, and that value is returned as
            // fileOnDiskWasNewer.
            int error = NativeMethods.VISACM_FlushConflictFile((short)behavior, ref olderOnDisk);
            // A negative status throws here. Zero and positive statuses pass through to the check
            // below.
            CheckErrorAndThrow(error);
            fileOnDiskWasNewer = olderOnDisk != 0;
            // A positive status, with changes still unflushed and a newer file on disk, is raised
            // as InvalidOperationException instead of returning normally.
            if (error > 0 && IsDirty)
            {
                if (fileOnDiskWasNewer)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Finds the chosen handler for a hardware interface.
        /// </summary>
        /// <param name="apiType">The API type.</param>
        /// <param name="intf">The hardware interface to find the handler for.</param>
        /// <returns>Returns the VISA implementation, or null if no handler was found.</returns>
        public VisaImplementation GetChosenHandler(ApiType apiType, HardwareInterface intf)
        {
            HandlerType handlerType = HandlerType.NotChosen;
            return GetChosenHandler(apiType, intf, out handlerType);
        }

        /// <summary>
        /// Finds the chosen handler for a hardware interface.
        /// </summary>
        /// <param name="apiType">The API type.</param>
        /// <param name="intf">The hardware interface to find the handler for.</param>
        /// <param name="handlerType">The handler type.</param>
        /// <returns>Returns the VISA implementation, or null if no handler was found.</returns>
        public VisaImplementation GetChosenHandler(ApiType apiType, HardwareInterface intf, out HandlerType handlerType)
        {
            CheckDisposedAndThrow();
            // Assigned first so that every early return, including the not-found one, leaves
            // NotChosen.
            handlerType = HandlerType.NotChosen;

            StringBuilder guid = new StringBuilder(kGuidStringSize);
            short type = 0;
            int error = NativeMethods.VISACM_FindChosenHandler2(
                (short)apiType,
                (ushort)intf.Type,
                (ushort)intf.Number,
                intf.ResourceClass,
                guid,
                ref type);

            // No chosen handler is a normal outcome, so it is returned as null instead of thrown.
            if (error == VISACM_ERROR_NOT_FOUND)
            {
                return null;
            }
            else
            {
                CheckErrorAndThrow(error);
            }

            // The table can name a GUID that is no longer installed. Only an installed
            // implementation is ever returned.
            var installedVisas = GetInstalledVisas(apiType);
            // new Guid throws FormatException if the native side returns a string that does not
            // parse as a GUID.
            Guid chosenGuid = new Guid(guid.ToString());

            foreach (var visa in installedVisas)
            {
                if (visa.HandlerId.Equals(chosenGuid))
                {
                    handlerType = (HandlerType)type;
                    return visa;
                }
            }

            // A chosen GUID with no installed implementation is a stale record. It is deleted and
            // the conflict file is flushed, so this lookup can write to disk and can throw from
            // the flush.
            DeleteHandlerRecords(apiType, guid.ToString());
            return null;
        }

        /// <summary>
        /// Returns a list of handlers currently associated with the specified hardware interface.
        /// </summary>
        /// <param name="apiType">The API type.</param>
        /// <param name="intf">The hardware interface to query.</param>
        /// <returns>Returns a list of VISA implementations.</returns>
        public List<VisaImplementation> GetHandlers(ApiType apiType, HardwareInterface intf)
        {
            CheckDisposedAndThrow();
            var visaImplementations = new List<VisaImplementation>();

            var interfaces = GetInterfaces(apiType);
            // Native rows are addressed by index, so the position in GetInterfaces is used. The
            // match relies on HardwareInterface equality (type, number, upper-cased class). An
            // interface that is not listed yields an empty list.
            int foundIndex = interfaces.IndexOf(intf);
            if (foundIndex != -1)
            {
                var installedVisas = GetInstalledVisas(apiType);

                ushort type = 0;
                ushort number = 0;
                StringBuilder resourceClass = new StringBuilder(kMaxStringSize);
                short count = 0;
                // Re-reads the row only for its handler count. The other outputs are not used.
                int error = NativeMethods.VISACM_QueryResource2((short)apiType, foundIndex, ref type, ref number, resourceClass, ref count);
                if (error == VISACM_ERROR_NOT_FOUND)
                {
                    return visaImplementations;
                }

                CheckErrorAndThrow(error);

                var handlersToDelete = new List<string>();
                // count is the number of handler slots on this row. A NOT_FOUND slot ends the loop
                // early instead of throwing.
                for (int i = 0; i < count; i++)
                {
                    StringBuilder guidString = new StringBuilder(kGuidStringSize);
                    StringBuilder description = new StringBuilder(kMaxStringSize);
                    short handlerApiType = 0;
                    error = NativeMethods.VISACM_QueryResourceHandler2((short)apiType, foundIndex, i, guidString, ref handlerApiType, description);
                    if (error == VISACM_ERROR_NOT_FOUND)
                    {
                        break;
                    }

                    CheckErrorAndThrow(error);

                    // Handlers whose GUID is not among the installed implementations are not
                    // returned.
                    var visa = installedVisas.Find(x => x.HandlerId.Equals(new Guid(guidString.ToString())));
                    if (visa != null)
                    {
                        visaImplementations.Add(visa);
                    }
                    else
                    {
                        // Stale GUIDs are collected and deleted only after the loop, so the rows
                        // are not changed while they are being indexed by i.
                        handlersToDelete.Add(guidString.ToString());
                    }
                }

                if (handlersToDelete.Count > 0)
                {
                    // A single flush covers all the deletions, instead of one flush per GUID.
                    DeleteHandlerRecords(apiType, handlersToDelete);
                }
            }

            return visaImplementations;
        }

        /// <summary>
        /// Returns a list of VISA implementations currently installed.
        /// </summary>
        /// <param name="apiType">The API type.</param>
        /// <returns>Returns a list of VisaImplementation objects.</returns>
        public List<VisaImplementation> GetInstalledVisas(ApiType apiType)
        {
            CheckDisposedAndThrow();
            int count = 0;
            CheckErrorAndThrow(NativeMethods.VISACM_GetInstalledVisaCount2((short)apiType, ref count));

            var visaImplementations = new List<VisaImplementation>();
            for (int i = 0; i < count; i++)
            {
                ushort mid = 0;
                StringBuilder guidString = new StringBuilder(kGuidStringSize);
                StringBuilder location = new StringBuilder(kMaxStringSize);
                StringBuilder friendlyName = new StringBuilder(kMaxStringSize);
                StringBuilder comments = new StringBuilder(kMaxStringSize);
                int error = NativeMethods.VISACM_GetInstalledVisa2((short)apiType, i, ref mid, guidString, location, friendlyName, comments);
                // A NOT_FOUND slot is skipped rather than treated as the end, so later indices are
                // still read.
                if (error != VISACM_ERROR_NOT_FOUND)
                {
                    CheckErrorAndThrow(error);
                    // mid widens from ushort to int, so manufacturer ids stay non-negative.
                    visaImplementations.Add(new VisaImplementation(new Guid(guidString.ToString()), mid, location.ToString(), friendlyName.ToString(), comments.ToString(), apiType));
                }
            }

            return visaImplementations;
        }

        /// <summary>
        /// Returns a list of interfaces currently configured for the system.
        /// </summary>
        /// <param name="apiType">The API type.</param>
        /// <returns>Returns a list of HardwareInterface objects.</returns>
        public List<HardwareInterface> GetInterfaces(ApiType apiType)
        {
            CheckDisposedAndThrow();
            int count = 0;
            CheckErrorAndThrow(NativeMethods.VISACM_GetResourceCount2((short)apiType, ref count));

            var interfaces = new List<HardwareInterface>();
            for (int i = 0; i < count; i++)
            {
                ushort type = 0;
                ushort number = 0;
                StringBuilder resourceClass = new StringBuilder(kMaxStringSize);
                short handlerCount = 0;
                // Here NOT_FOUND ends the enumeration. handlerCount is not used.
                int error = NativeMethods.VISACM_QueryResource2((short)apiType, i, ref type, ref number, resourceClass, ref handlerCount);
                if (error == VISACM_ERROR_NOT_FOUND)
                {
                    break;
                }

                CheckErrorAndThrow(error);
                // number is cast back to short. For example, 40000 becomes -25536, and the ushort
                // casts in the other methods turn it back into 40000.
                interfaces.Add(new HardwareInterface(type, (short)number, resourceClass.ToString()));
            }

            return interfaces;
        }

        /// <summary>
        /// Returns the preferred VISA implementation for the API type.
        /// </summary>
        /// <param name="apiType">The API type to return the preferred VISA for.</param>
        /// <returns>Returns a VisaImplementation object, or null if no preferred handler was set.</returns>
        public VisaImplementation GetPreferredVisa(ApiType apiType)
        {
            CheckDisposedAndThrow();
            StringBuilder visaGuid = new StringBuilder(kGuidStringSize);
            // NOT_FOUND means no preferred implementation is set for this API type.
            int error = NativeMethods.VISACM_GetVisaPreferred2((short)apiType, visaGuid);
            if (error == VISACM_ERROR_NOT_FOUND)
            {
                return null;
            }

            CheckErrorAndThrow(error);
            Guid preferred = new Guid(visaGuid.ToString());
            var installedVisas = GetInstalledVisas(apiType);
            foreach (var visa in installedVisas)
            {
                if (visa.HandlerId == preferred)
                {
                    return visa;
                }
            }

            // Uses the same stale-record cleanup as GetChosenHandler: the GUID's records are
            // deleted and the conflict file is flushed.
            DeleteHandlerRecords(apiType, visaGuid.ToString());
            return null;
        }

        /// <summary>
        /// Discards any changes in the conflict table and replaces it with the contents of the file on disk.
        /// </summary>
        public void ReloadFile()
        {
            CheckDisposedAndThrow();
            CheckErrorAndThrow(NativeMethods.VISACM_ReloadFile());
        }

        /// <summary>
        /// Removes the specified handler.
        /// </summary>
        /// <param name="intf">The hardware interface to delete the handle from.</param>
        /// <param name="visa">The VISA implementation to delete the handle.</param>
        public void RemoveHandler(HardwareInterface intf, VisaImplementation visa)
        {
            CheckDisposedAndThrow();
            // The API type is taken from visa, not from the interface.
            CheckErrorAndThrow(NativeMethods.VISACM_DeleteHandler2(
                (short)visa.ApiType,
                (ushort)intf.Type,
                (ushort)intf.Number,
                intf.ResourceClass,
                visa.HandlerId.ToString()));
        }

        /// <summary>
        /// Removes the handlers for the implementation.
        /// </summary>
        /// <param name="apiType">The API type.</param>
        public void RemoveHandlers(ApiType apiType)
        {
            CheckDisposedAndThrow();
            // Deletes records only for implementations installed now. Records left by uninstalled
            // GUIDs stay. A failing delete throws midway, and the deletions already made remain.
            var installedVisas = GetInstalledVisas(apiType);
            foreach (var visa in installedVisas)
            {
                CheckErrorAndThrow(NativeMethods.VISACM_DeleteHandlerByGUID2(
                    (short)apiType,
                    visa.HandlerId.ToString()));
            }
        }

        /// <summary>
        /// Removes the handlers for the hardware interface.
        /// </summary>
        /// <param name="apiType">The API type to delete.</param>
        /// <param name="intf">The hardware interface to delete.</param>
        public void RemoveHandlers(ApiType apiType, HardwareInterface intf)
        {
            CheckDisposedAndThrow();
            // GetHandlers may itself delete stale records and flush before these deletions run.
            var handlers = GetHandlers(apiType, intf);
            foreach (var visa in handlers)
            {
                // A failing delete throws and stops the loop, leaving the handlers already removed
                // deleted.
                CheckErrorAndThrow(NativeMethods.VISACM_DeleteHandler2(
                    (short)apiType,
                    (ushort)intf.Type,
                    (ushort)intf.Number,
                    intf.ResourceClass,
                    visa.HandlerId.ToString()));
            }
        }

        /// <summary>
        /// Removes the handlers for the VISA implementation.
        /// </summary>
        /// <param name="visa">The VISA implementation to delete.</param>
        public void RemoveHandlers(VisaImplementation visa)
        {
            CheckDisposedAndThrow();
            CheckErrorAndThrow(NativeMethods.VISACM_DeleteHandlerByGUID2(
                (short)visa.ApiType,
                visa.HandlerId.ToString()));
        }

        /// <summary>
        /// Sets the preferred VISA implementation for the API type.
        /// </summary>
        /// <param name="visa">The VISA implementation to prefer.</param>
        public void SetPreferredVisa(VisaImplementation visa)
        {
            CheckDisposedAndThrow();
            CheckErrorAndThrow(NativeMethods.VISACM_SetVisaPreferred2(
                 (short)visa.ApiType,
                 visa.HandlerId.ToString()));
        }

        #region Friend functions

        internal void EnableDisableVisa(VisaImplementation visa, bool enabled)
        {
            CheckDisposedAndThrow();
            // Sent as a ushort flag of 1 or 0.
            ushort enable = (ushort)(enabled == true ? 1 : 0);
            CheckErrorAndThrow(NativeMethods.VISACM_SetVisaEnabled2(
                (short)visa.ApiType,
                visa.HandlerId.ToString(),
                enable));
        }

        internal bool IsVisaEnabled(VisaImplementation visa)
        {
            CheckDisposedAndThrow();
            ushort enabled = 0;
            CheckErrorAndThrow(NativeMethods.VISACM_GetVisaEnabled2(
                (short)visa.ApiType,
                visa.HandlerId.ToString(),
                ref enabled));

            return enabled != 0;
        }

        #endregion

        #region Private helper functions

        private void DeleteHandlerRecords(ApiType apiType, string handlerToDelete)
        {
            // The status is ignored, so the deletion is best-effort and the flush runs regardless.
            NativeMethods.VISACM_DeleteHandlerByGUID2(
                (short)apiType,
                handlerToDelete);

            // The flush can throw, so any lookup that reaches this cleanup can throw as well.
            FlushConflictFile(FlushBehavior.OverwriteAlways);
        }

        private void DeleteHandlerRecords(ApiType apiType, List<string> handlersToDelete)
        {
            foreach (string handler in handlersToDelete)
            {
                NativeMethods.VISACM_DeleteHandlerByGUID2(
                    (short)apiType,
                    handler);
            }

            // One flush covers the whole list.
            FlushConflictFile(FlushBehavior.OverwriteAlways);
        }

        private void CheckDisposedAndThrow()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private static void CheckErrorAndThrow(int result)
        {
            // Zero and positive statuses count as success.
            if (result >= 0)
            {
                return;
            }

            switch (result)
            {
                case VISACM_ERROR_INVALID_ARGUMENT:
                case VISACM_ERROR_INVALID_PARAMETER:
                    throw new ArgumentException();
                case VISACM_ERROR_INSUFFICIENT_MEMORY:
                    throw new InsufficientMemoryException();
                case VISACM_ERROR_NULL_PTR:
                    throw new ArgumentNullException();
                case VISACM_ERROR_RT_CONFLICT:
                    throw new InvalidOperationException();
                default:
                    // Every negative code not listed becomes a VisaException. This includes
                    // NOT_FOUND wherever a caller does not test for it first.
                    throw new VisaException("Unknown error encountered in the Conflict Manager API.");
            }
        }

        #endregion
    }
}
