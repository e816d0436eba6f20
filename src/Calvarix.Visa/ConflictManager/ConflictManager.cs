/*
 * Wraps a table-editing API behind a disposable object. The constructor picks the API and
 * initializes it. Every public member then checks for disposal, converts its arguments to the
 * API's short, ushort and string form, and sends the returned status through CheckErrorAndThrow.
 * The read methods rebuild objects from the table by position, and the lookups match stored GUIDs
 * against the installed implementations. Any stored GUID with no installed match is deleted and
 * the file is rewritten at once, so some reads also write. Dispose closes the API once, and after
 * that every member throws ObjectDisposedException.
 */
using Calvarix.Visa.ConflictManager.Internal;
using System;
using System.Collections.Generic;

namespace Calvarix.Visa.ConflictManager
{
    /// <summary>Provides access to the conflict manager settings.</summary>
    /// <remarks>
    /// Every time you create a new conflict manager instance CALVARIX.NET will
    /// check to see if the file has changed on the system.  If the file has
    /// changed internally cached data will be refreshed.
    /// </remarks>
    public sealed class ConflictManager :
        IDisposable
    {
        /// <summary>
        /// Set only after Close has run; it stops a second Close and marks the instance as unusable
        /// for all later calls.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Chosen once in the constructor and never replaced; when no type is configured this is
        /// the shared ConflictManagerApi.Default, so all such managers call into the same object.
        /// </summary>
        private readonly ConflictManagerApi _api;

        private const int kMaxStringSize = 256;
        private const int kGuidStringSize = 39;

        /// <summary>
        /// Status codes the API returns. VI_ERROR_RSRC_NFOUND_CODE is handled by several readers as
        /// "no entry" before CheckErrorAndThrow sees it; the others pick the exception type there.
        /// </summary>
        private const int VI_ERROR_RSRC_NFOUND_CODE = -1073807343;
        private const int VI_ERROR_INV_RSRC_NAME_CODE = -1073807342;
        private const int VI_ERROR_INV_SETUP_CODE = -1073807302;
        private const int VI_ERROR_ALLOC_CODE = -1073807300;
        private const int VI_ERROR_USER_BUF_CODE = -1073807247;
        private const int VI_ERROR_INV_PARAMETER_CODE = -1073807240;

        /// <summary>
        /// Exposes the same instance the public members use, so internal callers act on this
        /// manager's session.
        /// </summary>
        internal ConflictManagerApi Api
        {
            get { return _api; }
        }

        /// <summary>Gets or sets whether to store only conflicts from the conflict file.</summary>
        /// <remarks>
        /// <para>
        /// This property is normally false.  It should be set to true to allow faster
        /// software initialization if the conflict file will not be modified after it is
        /// loaded (for example, this is most commonly done inside test executive software
        /// right after it opens a conflict file rather than generating one as it runs).
        /// Set StoreConflictsOnly to true immediately after opening the conflict file to
        /// read; then set StoreConflictsOnly back to false after loading the
        /// conflict file.
        /// </para>
        /// <para>
        /// Note that if StoreConflictsOnly is set to true and then the FlushConflictFile
        /// function is called with OverwriteIfOlder, OverwriteIfNewer, or OverwriteAlways,
        /// the conflict file will be overwritten and all the installed visa resources
        /// stored in the conflict table will be lost. Therefore, as stated earlier, this
        /// setting exclusively exists for conflict file read-only use between starting
        /// the conflict manager and reading entries from the conflict file.
        /// </para>
        /// </remarks>
        public bool StoreConflictsOnly
        {
            get
            {
                CheckDisposedAndThrow();
                // The API reports flags as a ushort: zero means false and any other value means
                // true.
                ushort storeConflicts = 0;
                CheckErrorAndThrow(_api.GetStoreConflictsOnly(ref storeConflicts));
                return (storeConflicts != 0);
            }
            set
            {
                CheckDisposedAndThrow();
                // Booleans are sent back as exactly 1 or 0.
                ushort storeConflicts = (value ? (ushort)1 : (ushort)0);
                CheckErrorAndThrow(_api.SetStoreConflictsOnly(storeConflicts));
            }
        }

        /// <summary>Gets the path of the conflict file.</summary>
        public string ConflictFilePath
        {
            get
            {
                CheckDisposedAndThrow();
                string filename = null; // Length of string is unknown.
                CheckErrorAndThrow(_api.GetConflictTableFilename(ref filename));
                return filename;
            }
        }

        /// <summary>Gets whether the conflict table has been changed.</summary>
        /// <value>
        /// True if the conflict table has been changed (has a different internal date-time
        /// stamp).  False otherwise.
        /// </value>
        public bool IsDirty
        {
            get
            {
                CheckDisposedAndThrow();
                ushort isDirty = 0;
                CheckErrorAndThrow(_api.GetIsDirty(ref isDirty));
                return (isDirty != 0);
            }
        }

        /// <summary>Initializes an instance of the conflict manager.</summary>
        public ConflictManager()
        {
            // The API must be chosen and initialized before any other call; if Initialize returns
            // a negative status, the exception leaves the constructor and no instance reaches the
            // caller.
            _api = GetConflictManagerApi();
            CheckErrorAndThrow(_api.Initialize());
            _disposed = false;
        }

        /// <summary>Finalizes an instance of the conflict manager.</summary>
        ~ConflictManager()
        {
            // Finalizer path, so Close still runs if the caller never disposed the manager.
            Dispose(false);
        }

        /// <summary>Disposes the conflict manager.</summary>
        public void Dispose()
        {
            Dispose(true);
            // Close has already run, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Close runs at most once, and disposing is not consulted, so Dispose and the
            // finalizer close the API the same way.
            if (!_disposed)
            {
                _api.Close();
                _disposed = true;
            }
        }

        /// <summary>Clears the all resources out of the conflict table.</summary>
        /// <remarks>
        /// <para>
        /// If you call Save, the internal memory copy of your conflict table will be
        /// written to disk. The entire contents of the conflict table will be overwritten,
        /// so all information about any previously installed VISA implementations will be
        /// lost.
        /// </para>
        /// <para>
        /// Call Save at the appropriate time to overwrite the conflict file. If you do not
        /// call Save at some point, your data will be lost the next time you call Initialize.
        /// </para>
        /// </remarks>
        public void ClearTable()
        {
            CheckDisposedAndThrow();
            CheckErrorAndThrow(_api.ClearEntireTable());
        }

        /// <summary>Creates a record in the conflict manager with the specified interface and VISA.</summary>
        /// <param name="intf">Specifies the hardware interface type, number, and resource class.</param>
        /// <param name="visa">Specifies the qualities of the VISA implementation.</param>
        /// <param name="type">Specifies the type of conflict handler.</param>
        public void CreateHandler(HardwareInterface intf, VisaImplementation visa, HandlerType type)
        {
            // Passes an empty comment rather than null to the full overload.
            CreateHandler(intf, visa, type, "");
        }

        /// <summary>Creates a record in the conflict manager with the specified interface and VISA.</summary>
        /// <param name="intf">Specifies the hardware interface type, number, and resource class.</param>
        /// <param name="visa">Specifies the qualities of the VISA implementation.</param>
        /// <param name="type">Specifies the type of conflict handler.</param>
        /// <param name="comments">Specifies a user comment about the resource and hander.</param>
        public void CreateHandler(HardwareInterface intf, VisaImplementation visa, HandlerType type, string comments)
        {
            CheckDisposedAndThrow();
            // The API type comes from the implementation, not the interface. Type and Number are
            // narrowed to ushort in an unchecked cast, so a Number of -1 arrives as 65535. The
            // GUID is sent in Guid's default hyphenated text form.
            CheckErrorAndThrow(_api.CreateHandler2((short)visa.ApiType, (ushort)intf.Type, (ushort)intf.Number,
                intf.ResourceClass, visa.HandlerId.ToString(), (short)type, comments));
        }

        /// <summary>Flushes your current resources to the conflict file.</summary>
        /// <param name="behavior">Specifies the way in which to flush the file.</param>
        /// <exception cref="InvalidOperationException">The conflict file is newer than the one stored in memory.</exception>
        /// <exception cref="VisaException">
        /// There was a problem saving the file. Either the disk was full or the writer does not
        /// have adequate permissions to the conflict file location.
        /// </exception>
        public void FlushConflictFile(FlushBehavior behavior)
        {
            // The out flag is discarded; the InvalidOperationException check in the other overload
            // still applies.
            FlushConflictFile(behavior, out bool fileOnDiskWasNewer);
        }

        /// <summary>Flushes your current resources to the conflict file.</summary>
        /// <param name="behavior">Specifies the way in which to flush the file.</param>
        /// <param name="fileOnDiskWasNewer">
        /// Specifies whether the file on the disk was newer than the one that was in the conflict
        /// manager already.
        /// </param>
        /// <exception cref="VisaException">
        /// There was a problem saving the file. Either the disk was full or the writer does not
        /// have adequate permissions to the conflict file location.
        /// </exception>
        public void FlushConflictFile(FlushBehavior behavior, out bool fileOnDiskWasNewer)
        {
            CheckDisposedAndThrow();
            ushort fileWasNewer = 0;
            // The raw status is kept because CheckErrorAndThrow lets positive codes through, and
            // the check below needs to tell them apart from zero.
            int result = _api.FlushConflictFile((short)behavior, ref fileWasNewer);
            CheckErrorAndThrow(result);
            fileOnDiskWasNewer = (fileWasNewer != 0);
            // CheckErrorAndThrow does not throw on positive information return codes.
            if (result > 0 && IsDirty && fileOnDiskWasNewer)
            {
                // Reached only when the API returned a positive information code, the table is
                // still dirty (IsDirty makes one more API call) and the file on disk was newer.
                // The out flag is already set when this throws.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Returns the VISA chosen for the first passed matching criteria in your conflict manager
        /// file as well as sub-criteria.
        /// </summary>
        /// <param name="apiType">Specifies the API type of the VISA to return.</param>
        /// <param name="intf">Specifies the interface to match.</param>
        /// <returns>Information about your first matching handler.</returns>
        public VisaImplementation GetChosenHandler(ApiType apiType, HardwareInterface intf)
        {
            // The handler type is discarded; callers get only the implementation or null.
            return GetChosenHandler(apiType, intf, out HandlerType handlerType);
        }

        /// <summary>
        /// Returns the VISA chosen for the first passed matching criteria in your conflict manager
        /// file as well as sub-criteria.
        /// </summary>
        /// <param name="apiType">Specifies the API type of the VISA to return.</param>
        /// <param name="intf">Specifies the interface to match.</param>
        /// <param name="handlerType">Returns the type of that match.</param>
        /// <returns>Information about your first matching handler.</returns>
        /// <remarks>
        /// Use this function if you would like to know the rules that select a resource implementation
        /// in detail.  For example, if you call would like to check if a VISA wants a certain resource
        /// with a specific name, you can explictly call this function for each VISA on your system.
        /// </remarks>
        public VisaImplementation GetChosenHandler(ApiType apiType, HardwareInterface intf, out HandlerType handlerType)
        {
            CheckDisposedAndThrow();
            // Set before any return, so a null result always leaves handlerType as NotChosen; it
            // changes only when an installed match is found.
            handlerType = HandlerType.NotChosen;
            string guidString = null;       // Length of the guid is known.
            short visaHandlerType = 0;
            int result = _api.FindChosenHandler2((short)apiType, (ushort)intf.Type,
                (ushort)intf.Number, intf.ResourceClass, ref guidString, ref visaHandlerType);
            // No chosen handler for this interface is a normal outcome, reported as null instead
            // of an exception.
            if (result == VI_ERROR_RSRC_NFOUND_CODE)
            {
                return null;
            }
            CheckErrorAndThrow(result);
            List<VisaImplementation> visas = GetInstalledVisas(apiType);
            // The Guid constructor throws FormatException if the returned text is not a GUID.
            Guid searchGuid = new(guidString);
            int index = visas.FindIndex(x => x.HandlerId.Equals(searchGuid));
            if (index != -1)
            {
                handlerType = (HandlerType)visaHandlerType;
                return visas[index];
            }
            // The chosen GUID matches nothing installed, so every record for it is deleted and the
            // file is overwritten before null is returned; a failing flush surfaces here as an
            // exception.
            DeleteHandlerRecords(apiType, guidString);
            return null;
        }

        /// <summary>Returns information about the available handlers for the specified interface.</summary>
        /// <param name="apiType">Specifies the API type of the VISA to return.</param>
        /// <param name="intf">Specifies the interface to match.</param>
        /// <returns>Information about all matching handlers.</returns>
        public List<VisaImplementation> GetHandlers(ApiType apiType, HardwareInterface intf)
        {
            CheckDisposedAndThrow();
            List<VisaImplementation> handlerRecords = new();
            // The table is addressed by position, so the interface's place in GetInterfaces serves
            // as resourceIndex. GetInterfaces appends in table order and stops at the first gap,
            // so the two indexes agree. IndexOf compares type, number and the upper-cased resource
            // class.
            int resourceIndex = GetInterfaces(apiType).IndexOf(intf);
            if (resourceIndex != -1)
            {
                List<VisaImplementation> visas = GetInstalledVisas(apiType);
                ushort interfaceType = 0;
                ushort interfaceNumber = 0;
                string ignoredResourceClass = null;     // Length of string is known.
                short numHandlers = 0;
                // The resource is queried again only for its handler count; the type, number and
                // class outputs are discarded.
                int result = _api.QueryResource2((short)apiType, resourceIndex, ref interfaceType,
                    ref interfaceNumber, ref ignoredResourceClass, ref numHandlers);
                if (result == VI_ERROR_RSRC_NFOUND_CODE)
                {
                    return handlerRecords;
                }
                CheckErrorAndThrow(result);
                List<string> invalidGuidList = new();
                // For example, a numHandlers of 3 queries handler indexes 0, 1 and 2; a not-found
                // status ends the loop early and keeps the handlers already collected.
                for (int handlerIndex = 0; handlerIndex < numHandlers; handlerIndex++)
                {
                    string guidString = null;                   // Length of string is known.
                    string comments = null;                     // Length of string is known.
                    short type = 0;
                    result = _api.QueryResourceHandler2((short)apiType, resourceIndex, handlerIndex,
                        ref guidString, ref type, ref comments);
                    if (result == VI_ERROR_RSRC_NFOUND_CODE)
                    {
                        break;
                    }
                    CheckErrorAndThrow(result);

                    // Stored GUIDs are matched by HandlerId only; the list was already limited to
                    // this API type.
                    int index = visas.FindIndex(x => x.HandlerId.Equals(new Guid(guidString)));

                    if (index != -1)
                    {
                        handlerRecords.Add(visas[index]);
                    }
                    else
                    {
                        invalidGuidList.Add(guidString);
                    }
                }
                // Postponed maintaining handler record integrity after we finish reading
                // from conflict manager.
                if (invalidGuidList.Count > 0)
                {
                    // Deletion waits until reading is done, so the table does not change while
                    // handler indexes are still being walked. All unknown GUIDs are then removed
                    // with one file overwrite.
                    DeleteHandlerRecords(apiType, invalidGuidList);
                }
            }
            // An interface missing from the table gives an empty list, never null.
            return handlerRecords;
        }

        /// <summary>Returns information about the installed visa modules.</summary>
        /// <param name="apiType">Specifies the API type of the VISA to return.</param>
        /// <returns>Information about all matching VISAs that are installed.</returns>
        public List<VisaImplementation> GetInstalledVisas(ApiType apiType)
        {
            CheckDisposedAndThrow();
            int numInstalledVisas = 0;
            // A failing count throws, so a lookup never takes it for an empty list.
            CheckErrorAndThrow(_api.GetInstalledVisaCount2((short)apiType, ref numInstalledVisas));
            List<VisaImplementation> visas = new();
            for (int i = 0; i < numInstalledVisas; i++)
            {
                ushort resourceManufacturerId = 0;
                string guidString = null;       // Length of string is known.
                string location = null;         // Length of string is unknown.
                string friendlyName = null;     // Length of string is unknown.
                string comments = null;         // Length of string is unknown.
                int result = _api.GetInstalledVisa2((short)apiType, i, ref resourceManufacturerId, ref guidString, ref location, ref friendlyName, ref comments);
                if (result == VI_ERROR_RSRC_NFOUND_CODE)
                {
                    // If driver does not have any records, it will return 'resource not found status', so skip it.
                    continue;
                }
                CheckErrorAndThrow(result);
                // Not-found entries are skipped, so the list can be shorter than the count, and a
                // position in it does not always equal the API index.
                visas.Add(new VisaImplementation(new Guid(guidString), resourceManufacturerId, location, friendlyName, comments, apiType));
            }
            return visas;
        }

        /// <summary>Returns information about the installed recognized HardwareInterfaces.</summary>
        /// <param name="apiType">Specifies the API type of the VISA to return.</param>
        /// <returns>Information about all matching interfaces that are installed.</returns>
        public List<HardwareInterface> GetInterfaces(ApiType apiType)
        {
            CheckDisposedAndThrow();
            int numResources = 0;
            // As for the installed-implementation count, a failing resource count throws here.
            CheckErrorAndThrow(_api.GetResourceCount2((short)apiType, ref numResources));
            List<HardwareInterface> interfaces = new();
            for (int resourceIndex = 0; resourceIndex < numResources; resourceIndex++)
            {
                ushort interfaceType = 0;
                ushort interfaceNumber = 0;
                string resourceClass = null;               // Length of string is known.
                short ignoredNumHandlers = 0;
                int result = _api.QueryResource2((short)apiType, resourceIndex, ref interfaceType, ref interfaceNumber,
                    ref resourceClass, ref ignoredNumHandlers);
                if (result == VI_ERROR_RSRC_NFOUND_CODE)
                {
                    break;
                }
                CheckErrorAndThrow(result);
                // The number is narrowed back to short, and the HardwareInterface constructor
                // upper-cases the resource class so the result compares equal to caller-built
                // interfaces.
                interfaces.Add(new HardwareInterface(interfaceType, (short)interfaceNumber, resourceClass));
            }
            return interfaces;
        }

        /// <summary>Returns information about the preferred VISA implementation, if any.</summary>
        /// <param name="apiType">Specifies the API type of the VISA to return.</param>
        /// <returns>
        /// Information about the preferred VISA.  Returns a null reference (Nothing in Visual Basic)
        /// if there is none.
        /// </returns>
        public VisaImplementation? GetPreferredVisa(ApiType apiType)
        {
            CheckDisposedAndThrow();
            string guidString = null;               // Length of string known.
            // Not finding a preferred visa is valid.
            int result = _api.GetVisaPreferred2((short)apiType, ref guidString);
            if (result == VI_ERROR_RSRC_NFOUND_CODE)
            {
                return null;
            }
            CheckErrorAndThrow(result);
            Guid searchGuid = new(guidString);
            List<VisaImplementation> visas = GetInstalledVisas(apiType);
            // Uses the Guid equality operator, which gives the same result as the Equals calls in
            // the other lookups.
            int index = visas.FindIndex(x => x.HandlerId == searchGuid);
            if (index != -1)
            {
                return visas[index];
            }
            // As in GetChosenHandler, a preferred GUID with no installed match is purged and the
            // file rewritten before null is returned.
            DeleteHandlerRecords(apiType, guidString);
            return null;
        }

        /// <summary>Reloads the conflict file from the disk.</summary>
        public void ReloadFile()
        {
            CheckDisposedAndThrow();
            CheckErrorAndThrow(_api.ReloadFile());
        }

        /// <summary>
        /// Removes the handler associated with the given interface and VISA ID.
        /// </summary>
        /// <param name="intf">Specifies the interface to remove.</param>
        /// <param name="visa">Specifies the VISA implementation to remove.</param>
        public void RemoveHandler(HardwareInterface intf, VisaImplementation visa)
        {
            CheckDisposedAndThrow();
            // Removes only the record that pairs this interface with this implementation; the API
            // type is taken from the implementation.
            CheckErrorAndThrow(_api.DeleteHandler2((short)visa.ApiType, (ushort)intf.Type,
                (ushort)intf.Number, intf.ResourceClass, visa.HandlerId.ToString()));
        }

        /// <summary>Removes any handler records with the VISA ID.</summary>
        /// <param name="apiType">Specifies the API type of the VISA to remove.</param>
        public void RemoveHandlers(ApiType apiType)
        {
            CheckDisposedAndThrow();
            // Deletes by GUID for each installed implementation of the API type, so records naming
            // GUIDs that are no longer installed stay in place. The first failing delete throws
            // and keeps the deletions made before it.
            foreach (VisaImplementation visa in GetInstalledVisas(apiType))
            {
                CheckErrorAndThrow(_api.DeleteHandlerByGUID2((short)apiType, visa.HandlerId.ToString()));
            }
        }

        /// <summary>Removes all the records of handlers for passed interface type and number.</summary>
        /// <param name="apiType">Specifies the API type of the VISA to remove.</param>
        /// <param name="intf">Specifies the interface to match.</param>
        public void RemoveHandlers(ApiType apiType, HardwareInterface intf)
        {
            CheckDisposedAndThrow();
            // GetHandlers runs first and may itself purge unknown GUIDs and flush the file; each
            // handler it returns is then removed from this interface only.
            foreach (VisaImplementation visa in GetHandlers(apiType, intf))
            {
                CheckErrorAndThrow(_api.DeleteHandler2((short)apiType, (ushort)intf.Type, (ushort)intf.Number, intf.ResourceClass,
                    visa.HandlerId.ToString()));
            }
        }

        /// <summary>Removes any handler records with the VISA ID.</summary>
        /// <param name="visa">Specifies the VISA implementation to remove.</param>
        public void RemoveHandlers(VisaImplementation visa)
        {
            CheckDisposedAndThrow();
            // Removes this implementation's records from every interface at once.
            CheckErrorAndThrow(_api.DeleteHandlerByGUID2((short)visa.ApiType, visa.HandlerId.ToString()));
        }

        /// <summary>
        /// Adds to the conflict manager a specific hander identification number to use for any
        /// resource.
        /// </summary>
        public void SetPreferredVisa(VisaImplementation visa)
        {
            CheckDisposedAndThrow();
            CheckErrorAndThrow(_api.SetVisaPreferred2((short)visa.ApiType, visa.HandlerId.ToString()));
        }

        /// <summary>
        /// Internal; VisaImplementation.Enabled reaches this through a manager it opens for the
        /// single call.
        /// </summary>
        internal void EnableDisableVisa(VisaImplementation visa, bool enabled)
        {
            CheckDisposedAndThrow();
            // Booleans are sent as exactly 1 or 0, matching StoreConflictsOnly.
            ushort wantsToBeEnabled = (enabled ? (ushort)1 : (ushort)0);
            CheckErrorAndThrow(_api.SetVisaEnabled2((short)visa.ApiType, visa.HandlerId.ToString(), wantsToBeEnabled));
        }

        internal bool IsVisaEnabled(VisaImplementation visa)
        {
            CheckDisposedAndThrow();
            ushort enabled = 0;
            CheckErrorAndThrow(_api.GetVisaEnabled2((short)visa.ApiType, visa.HandlerId.ToString(), ref enabled));
            return (enabled != 0);
        }

        private void DeleteHandlerRecords(ApiType apiType, string handlerToDelete)
        {
            // The delete status is not checked. The flush that follows goes through
            // FlushConflictFile and can throw.
            _api.DeleteHandlerByGUID2((short)apiType, handlerToDelete);
            // The in-memory table is written out with OverwriteAlways right after the deletion.
            FlushConflictFile(FlushBehavior.OverwriteAlways);
        }

        private void DeleteHandlerRecords(ApiType apiType, List<string> handlersToDelete)
        {
            foreach (string handler in handlersToDelete)
            {
                // Each delete's status is ignored, so one failure does not stop the rest or the
                // flush.
                _api.DeleteHandlerByGUID2((short)apiType, handler);
            }
            FlushConflictFile(FlushBehavior.OverwriteAlways);
        }

        private void CheckDisposedAndThrow()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private ConflictManagerApi GetConflictManagerApi()
        {
            // A type name in this environment variable replaces the default API for this instance
            // only.
            string typeName = Environment.GetEnvironmentVariable("CALVARIX_VISA_CONFLICT_MANAGER_API_TYPE");
            if (!String.IsNullOrEmpty(typeName))
            {
                try
                {
                    // Entering contextual reflection for this assembly makes Type.GetType resolve
                    // the name in the load context that loaded this library. The scope ends when
                    // the try block is left.
                    using var scope = System.Runtime.Loader.AssemblyLoadContext.EnterContextualReflection(GetType().Assembly);
                    // With throwOnError false, an unknown name gives null instead of an exception.
                    Type? apiType = Type.GetType(typeName, false);
                    // The named type needs a parameterless constructor that Activator can call and
                    // must derive from ConflictManagerApi; anything else falls through to the
                    // default.
                    if (apiType != null && Activator.CreateInstance(apiType) is ConflictManagerApi api)
                    {
                        return api;
                    }
                }
                catch
                {
                }
            }
            // Any exception while resolving or constructing the named type is swallowed above, so
            // a bad setting silently gives the shared native implementation.
            return ConflictManagerApi.Default;
        }

        private static void CheckErrorAndThrow(int result)
        {
            // Zero and positive codes pass through; only negative codes are errors.
            if (result < 0)
            {
                // Maps known codes to standard exception types: invalid setup to
                // InvalidOperationException, invalid parameter or resource name to
                // ArgumentException, user buffer to ArgumentNullException, allocation to
                // InsufficientMemoryException.
                switch (result)
                {
                    case VI_ERROR_INV_SETUP_CODE:
                        throw new InvalidOperationException();
                    case VI_ERROR_INV_PARAMETER_CODE:
                    case VI_ERROR_INV_RSRC_NAME_CODE:
                        throw new ArgumentException();
                    case VI_ERROR_USER_BUF_CODE:
                        throw new ArgumentNullException();
                    case VI_ERROR_ALLOC_CODE:
                        throw new InsufficientMemoryException();
                    default:
                        // Any other negative code becomes a VisaException, including
                        // VI_ERROR_RSRC_NFOUND_CODE when a caller has not handled it first.
                        throw new VisaException("Unknown error encountered in the Conflict Manager API.");
                }
            }
        }
    }
}
