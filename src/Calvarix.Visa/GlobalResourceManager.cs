using Calvarix.Visa.ConflictManager;
using Calvarix.Visa.ConflictManager.Internal;
using Calvarix.Visa.Internal;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Loader;

namespace Calvarix.Visa
{
    /// <summary>
    /// Provides implementation for GlobalResourceManager.
    /// </summary>
    public static class GlobalResourceManager
    {
        /// <summary>
        /// Gets the implementation version of this VISA .NET API.
        /// </summary>
        public static Version ImplementationVersion
        {
            get { return new Version(VersionConstants.AssemblyVersion); }
        }

        /// <summary>
        /// Gets the VISA specification version this VISA .NET API is based on.
        /// </summary>
        public static Version SpecificationVersion
        {
            get { return new Version(VersionConstants.SpecificationVersion); }
        }

        /// <summary>
        /// Finds all resources for all instrument interfaces, including a wildcard character.
        /// Example: TCPIP*
        /// </summary>
        /// <returns>
        /// The resource expression matching VISA syntax for resource names that can be passed to Open.
        /// </returns>
        public static IEnumerable<string> Find()
        {
            return Find("?*"); // Best performance when matching all resources is performed by passing "?*".
        }

        /// <summary>
        /// Finds all resources matching the specified search expression.
        /// Example: TCPIP[0-9]*
        /// </summary>
        /// <param name="pattern">The search case-insensitive search pattern that defines what instrument resources to look for, including wildcards.</param>
        /// <returns>
        /// The resource names matching the search expression.
        /// </returns>
        /// <exception cref="VisaException">No installed vendor-specific VISA .NET implementation found.</exception>
        /// <exception cref="VisaException">No installed vendor-specific VISA implementation is able to find anything.</exception>
        public static IEnumerable<string> Find(string pattern)
        {
            // Null or empty patterns are rejected before the conflict file is touched.
            if (String.IsNullOrEmpty(pattern))
            {
                throw new ArgumentException("Invalid argument", "pattern");
            }

            // The conflict file is reloaded first so that GetChosenHandler below sees the current
            // chosen handlers.
            _conflictManager.ReloadFile();

            // Recheck the list, as the write access to the conflict manager has been released.
            List<VisaImplementation> orderedVisas = GetVisasPrioritized();

            List<ParseResult> uniqueParsedResources = new List<ParseResult>();
            Exception cachedException = null;
            // The SRM instances created during this call are kept in this dictionary and released
            // when it is disposed.
            using (SrmDictionary srms = new SrmDictionary())
            {
                foreach (VisaImplementation visa in orderedVisas)
                {
                    IResourceManager srm;
                    // Disabled implementations and ones whose type cannot be created are skipped
                    // silently; only Find failures are recorded in cachedException.
                    if (!TryGetOrInstantiateSRM(visa, srms, out srm))
                    {
                        continue;
                    }

                    Func<IEnumerable<string>> action = () => FindFunc(srm, pattern);

                    IEnumerable<string> resourceNames;
                    if (!TryPerform(action, out resourceNames, ref cachedException))
                    {
                        continue;
                    }

                    foreach (string resourceName in resourceNames)
                    {
                        ParseResult result;
                        // A name no implementation can parse is still returned, wrapped as a
                        // Custom interface result, so it is neither lost nor duplicated.
                        if (!TryParseWithSRM(srm, resourceName, out result))
                        {
                            // Ignore parsing errors.
                            result = new ParseResult(resourceName, HardwareInterfaceType.Custom, 0, String.Empty, resourceName, String.Empty);
                        }

                        // ParseResult equality decides what counts as a duplicate; the first
                        // implementation to report a resource keeps the entry unless the chosen
                        // handler reports it later.
                        int parsedResourceIndex = uniqueParsedResources.IndexOf(result);
                        if (parsedResourceIndex == -1)
                        {
                            uniqueParsedResources.Add(result);
                        }
                        else
                        {
                            // Get a VISA implementation that is able to open the resource.
                            HardwareInterface hardware = new HardwareInterface((int)result.InterfaceType, (short)result.InterfaceNumber, result.ResourceClass);
                            VisaImplementation chosenVisaImplementation = _conflictManager.GetChosenHandler(ApiType.DotNet, hardware);
                            // A later result replaces the stored one only when it comes from the
                            // chosen handler for that interface, so the entry reflects the
                            // implementation that will open it.
                            if (visa == chosenVisaImplementation)
                            {
                                uniqueParsedResources[parsedResourceIndex] = result;
                            }
                        }
                    }
                }
            }

            if (uniqueParsedResources.Count == 0)
            {
                // Only the first captured failure is rethrown. A generic error is thrown only when
                // nothing failed but nothing matched either.
                throw cachedException ?? new VisaException(String.Format("Failed to find resources matching {0}", pattern));
            }

            List<string> uniqueResourceNames = new List<string>();
            foreach (ParseResult parseResult in uniqueParsedResources)
            {
                // The names are returned as the implementations reported them, not rebuilt from
                // the parsed fields.
                uniqueResourceNames.Add(parseResult.OriginalResourceName);
            }

            return uniqueResourceNames;
        }

        /// <summary>
        /// Parses the resource given by resourceName and returns a struct with the information contained within the resource string.
        /// </summary>
        /// <param name="resourceName">The resource string describing a device to open.</param>
        /// <returns>
        /// An object that represents the parsed resource.
        /// </returns>
        /// <exception cref="VisaException">No installed vendor-specific VISA .NET implementation found.</exception>
        /// <exception cref="VisaException">No installed vendor-specific VISA implementation is able to parse the given resource.</exception>
        public static ParseResult Parse(string resourceName)
        {
           using (SrmDictionary srms = new SrmDictionary())
            {
                // The dictionary is disposed when this call returns, so each public Parse call
                // creates its SRMs again.
                return Parse(resourceName, srms);
            }
        }

        /// <summary>
        /// Tries to parse the resource given by resourceName and returns a boolean indicating if the resource string could be parsed
        /// and a struct with the information contained within the resource string.
        /// </summary>
        /// <param name="resourceName">The resource string describing a device to open.</param>
        /// <param name="result">An object that represents the parsed resource.</param>
        /// <returns>
        /// True if parsing resource was successful; False otherwise.
        /// </returns>
        /// <exception cref="VisaException">No installed vendor-specific VISA .NET implementation found.</exception>
        /// <exception cref="VisaException">No installed vendor-specific VISA implementation is able to parse the given resource.</exception>
        public static bool TryParse(string resourceName, out ParseResult result)
        {
            try
            {
                result = Parse(resourceName);
                return true;
            }
            catch (Exception)
            {
#pragma warning disable S3984 // "Exceptions" should not be created without being thrown
                // Any failure, including an argument error or a missing implementation, is
                // reported as false here rather than thrown.
                result = new ParseResult();
#pragma warning restore S3984 // "Exceptions" should not be created without being thrown
                return false;
            }
        }

        /// <summary>
        /// Opens a session to the device specified by the resource string.
        /// </summary>
        /// <param name="resourceName">The resource string describing a device to open.</param>
        /// <returns>
        /// An instance of an IVISASession to communicate with the device.
        /// </returns>
        /// <exception cref="VisaException">No installed vendor-specific VISA .NET implementation found.</exception>
        /// <exception cref="VisaException">No installed vendor-specific VISA implementation is able to open the given resource.</exception>
        public static IVisaSession Open(string resourceName)
        {
            // The defaults are no lock and a 2000 ms lock timeout.
            return Open(resourceName, AccessModes.None, 2000);
        }

        /// <summary>
        /// Opens a session to the device specified by the resource string.
        /// </summary>
        /// <param name="resourceName">The resource string describing a device to open.</param>
        /// <param name="accessModes">Mode in which to lock the resource specified in resourceName.</param>
        /// <param name="timeoutMilliseconds">
        /// Timeout value in milliseconds for the resource to be unlocked.
        /// If timeout occurs before the lock could be acquired, this method returns ResourceLockedException.
        /// </param>
        /// <returns>
        /// An instance of an IVISASession to communicate with the device.
        /// </returns>
        /// <exception cref="VisaException">No installed vendor-specific VISA .NET implementation found.</exception>
        /// <exception cref="VisaException">No installed vendor-specific VISA implementation is able to open the given resource.</exception>
        public static IVisaSession Open(string resourceName, AccessModes accessModes, int timeoutMilliseconds)
        {
            ResourceOpenStatus openStatus;
            return Open(resourceName, accessModes, timeoutMilliseconds, out openStatus);
        }

        /// <summary>
        /// Opens a session to the device specified by the resource string.
        /// </summary>
        /// <param name="resourceName">The resource string describing a device to open.</param>
        /// <param name="accessModes">Mode in which to lock the resource specified in resourceName.</param>
        /// <param name="timeoutMilliseconds">
        /// Timeout value in milliseconds for the resource to be unlocked.
        /// If timeout occurs before the lock could be acquired, this method returns ResourceLockedException.
        /// </param>
        /// <param name="openStatus">Tells whether resources was opened in shared mode or not.</param>
        /// <returns>
        /// An instance of an IVISASession to communicate with the device.
        /// </returns>
        /// <exception cref="VisaException">No installed vendor-specific VISA .NET implementation found.</exception>
        /// <exception cref="VisaException">No installed vendor-specific VISA implementation is able to open the given resource.</exception>
        public static IVisaSession Open(string resourceName, AccessModes accessModes, int timeoutMilliseconds, out ResourceOpenStatus openStatus)
        {
            // The out value stays Unknown on every path that throws.
            openStatus = ResourceOpenStatus.Unknown;

            _conflictManager.ReloadFile();
            using (SrmDictionary srms = new SrmDictionary())
            {
                ParseResult parseResult = Parse(resourceName, srms);

                HardwareInterface hardware = new HardwareInterface((int)parseResult.InterfaceType, (short)parseResult.InterfaceNumber, parseResult.ResourceClass);

                IVisaSession visaSession = null;
                Exception cachedException = null;
                ResourceOpenStatus tempOpenStatus = ResourceOpenStatus.Unknown;

                // Look in the conflict file to see if there is a user chosen one.
                HandlerType handlerType;
                // The chosen handler is tried first. A user-chosen handler is final, while one
                // chosen by the resource manager is dropped if it fails.
                VisaImplementation chosenVisa = _conflictManager.GetChosenHandler(ApiType.DotNet, hardware, out handlerType);
                if (chosenVisa != null)
                {
                    Func<IVisaSession> action = null;

                    IResourceManager chosenSrm;
                    if (TryGetOrInstantiateSRM(chosenVisa, srms, out chosenSrm))
                    {
                        if (action == null)
                        {
                            // tempOpenStatus is captured by the lambda so the open status can
                            // leave the delegate; it is copied out only on success.
                            action = () => OpenFunc(chosenSrm, resourceName, accessModes, timeoutMilliseconds, out tempOpenStatus);
                        }

                        if (TryPerform(action, out visaSession, ref cachedException))
                        {
                            openStatus = tempOpenStatus;
                            return visaSession;
                        }
                    }

                    // handlerType is read even when instantiation failed, so a user choice that
                    // cannot be loaded still blocks the fallback.
                    if (handlerType == HandlerType.ChosenByUser)
                    {
                        // User defined handlers cannot be deactivated in case it just didn't work this time.
                        throw cachedException ?? new VisaException(String.Format("Failed to open {0}", resourceName));
                    }
                    else
                    {
                        // The chosen visa is not capable of opening this resource, so remove it from the hw/visa map.
                        _conflictManager.RemoveHandler(hardware, chosenVisa);
                    }
                }

                // Look in the conflict file to see if there are conflicts.
                _conflictManager.RemoveHandlers(ApiType.DotNet, hardware);

                // Recheck the list, as the write access to the conflict manager has been released.
                List<VisaImplementation> orderedVisas = GetVisasPrioritized();

                // This list will store the visa implementations that were able to open the resource.
                List<VisaImplementation> eligibleVisa = new List<VisaImplementation>();

                // Look for other eligible VISA with higher priority in the installed VISA list.
                foreach (VisaImplementation visa in orderedVisas)
                {
                    // The chosen handler has already failed by this point, so it is not tried
                    // again.
                    if (visa == chosenVisa)
                    {
                        continue;
                    }

                    IResourceManager srm;
                    if (!TryGetOrInstantiateSRM(visa, srms, out srm))
                    {
                        continue;
                    }

                    // Check if resource can be parsed.
                    ParseResult result;
                    // An implementation must parse the name before an open is attempted, so
                    // parse-only failures never reach cachedException.
                    if (!TryParseWithSRM(srm, resourceName, out result))
                    {
                        continue;
                    }

                    Func<IVisaSession> action = () => OpenFunc(srm, resourceName, accessModes, timeoutMilliseconds, out tempOpenStatus);

                    IVisaSession candidateSession;
                    if (!TryPerform(action, out candidateSession, ref cachedException))
                    {
                        continue;
                    }

                    // This loop only probes capability: the session is closed at once and the
                    // implementation is recorded as a NotChosen handler.
                    candidateSession.Dispose();
                    eligibleVisa.Add(visa);

                    _conflictManager.CreateHandler(hardware, visa, HandlerType.NotChosen);
                }

                // In the eligible list save the first one that opened the resource, so next time we find this type, we do it
                // with this implementation.
                foreach (VisaImplementation visa in eligibleVisa)
                {
                    Func<IVisaSession> action = null;

                    IResourceManager srm;
                    if (TryGetOrInstantiateSRM(visa, srms, out srm))
                    {
                        if (action == null)
                        {
                            action = () => OpenFunc(srm, resourceName, accessModes, timeoutMilliseconds, out tempOpenStatus);
                        }

                        // The session is reopened for real, and the first implementation that
                        // succeeds becomes ChosenByResourceManager. The order follows
                        // GetVisasPrioritized.
                        if (TryPerform(action, out visaSession, ref cachedException))
                        {
                            openStatus = tempOpenStatus;
                            _conflictManager.CreateHandler(hardware, visa, HandlerType.ChosenByResourceManager);
                            break;
                        }
                    }

                    // Only an implementation that fails the second open reaches this line and is
                    // removed; the break skips it for the winner.
                    _conflictManager.RemoveHandler(hardware, visa);
                }

                // If this visa cannot open this resource anymore, the file should be deleted.
                if (_conflictManager.StoreConflictsOnly)
                {
                    // With conflicts-only storage, a single remaining handler is no conflict, so
                    // its entry is removed.
                    List<VisaImplementation> handlers = _conflictManager.GetHandlers(ApiType.DotNet, hardware);
                    if (handlers.Count == 1)
                    {
                        _conflictManager.RemoveHandler(hardware, handlers[0]);
                    }
                }

                // Update the file if anything changed before opening the session, as the open session may throw exception.
                _conflictManager.FlushConflictFile(FlushBehavior.OverwriteAlways);

                // The file is flushed before this throw, so the handler changes above persist even
                // when the open fails.
                if (visaSession == null)
                {
                    throw cachedException ?? new VisaException(String.Format("Failed to open {0}", resourceName));
                }

                return visaSession;
            }   
        }

        /// <summary>
        /// Only the first failure is kept, so the final error reflects the highest-priority attempt
        /// rather than the last one.
        /// </summary>
        private static bool TryPerform<T>(Func<T> action, out T result, ref Exception cachedException)
        {
            try
            {
                result = action();
                return true;
            }
            catch (Exception e)
            {
                result = default(T);
                if (cachedException == null)
                {
                    cachedException = e;
                }

                return false;
            }
        }

        private static IVisaSession OpenFunc(IResourceManager srm, string resourceName, AccessModes accessModes, int timeoutMilliseconds, out ResourceOpenStatus openStatus)
        {
            var session = srm.Open(resourceName, accessModes, timeoutMilliseconds, out openStatus);
            // A null session is turned into an exception so TryPerform treats it as a failure and
            // moves to the next implementation.
            if (session == null)
            {
                throw new VisaException(String.Format("Failed to open {0}", resourceName));
            }

            return session;
        }

        private static IEnumerable<string> FindFunc(IResourceManager srm, string pattern)
        {
            var results = srm.Find(pattern);
            if (results == null)
            {
                throw new VisaException(String.Format("Failed to find resources matching {0}", pattern));
            }

            return results;
        }

        private static ParseResult ParseFunc(IResourceManager srm, string resourceName)
        {
            ParseResult result = srm.Parse(resourceName);
            if (result == null)
            {
                throw new VisaException(String.Format("Failed to parse {0}", resourceName));
            }

            return result;
        }

        private static List<VisaImplementation> GetVisasPrioritized()
        {
            // The list order is the base priority; the preferred implementation is moved to the
            // front below.
            List<VisaImplementation> orderedVisaImplementations = _conflictManager.GetInstalledVisas(ApiType.DotNet);
            if (orderedVisaImplementations.Count == 0)
            {
                throw new VisaException("No vendor-specific VISA .NET implementation is installed.");
            }

            VisaImplementation preferredVisa = _conflictManager.GetPreferredVisa(ApiType.DotNet);
            if (preferredVisa != null)
            {
                int preferredVisaIndex = orderedVisaImplementations.FindIndex(x => x == preferredVisa);
                // This is a swap, not an insert: the former first entry moves to the preferred
                // one's old slot. For example, [A,B,C] with C preferred becomes [C,B,A].
                if (preferredVisaIndex > 0)
                {
                    // Move the preferred visa SRM to the top handling.
                    orderedVisaImplementations[preferredVisaIndex] = orderedVisaImplementations[0];
                    orderedVisaImplementations[0] = preferredVisa;
                }
            }

            return orderedVisaImplementations;
        }

        private static ParseResult Parse(string resourceName, SrmDictionary srms)
        {
            // The same argument check runs for Parse, TryParse and Open, because all of them route
            // through here.
            if (String.IsNullOrEmpty(resourceName))
            {
                throw new ArgumentException("Invalid argument", "resourceName");
            }

            // Open has already reloaded the file before calling this, so that path reloads it
            // twice.
            _conflictManager.ReloadFile();

            // Recheck the list, as the write access to the conflict manager has been released.
            List<VisaImplementation> orderedVisas = GetVisasPrioritized();

            Exception cachedException = null;
            foreach (VisaImplementation visa in orderedVisas)
            {
                IResourceManager srm;
                if (!TryGetOrInstantiateSRM(visa, srms, out srm))
                {
                    continue;
                }

                Func<ParseResult> action = () => ParseFunc(srm, resourceName);

                ParseResult result;
                if (!TryPerform(action, out result, ref cachedException))
                {
                    continue;
                }

                // Get a VISA implementation that is able to open the resource.
                HardwareInterface hardware = new HardwareInterface((int)result.InterfaceType, (short)result.InterfaceNumber, result.ResourceClass);
                VisaImplementation chosenVisaImplementation = _conflictManager.GetChosenHandler(ApiType.DotNet, hardware);
                // The parse comes from the chosen handler when one exists, so later steps use its
                // view of the interface. If it cannot parse the name, the first result is kept.
                if (chosenVisaImplementation != null && chosenVisaImplementation != visa)
                {
                    // Get a parse result from that VISA implementation.
                    IResourceManager chosenSrm;
                    if (TryGetOrInstantiateSRM(chosenVisaImplementation, srms, out chosenSrm))
                    {
                        ParseResult chosenResult;
                        if (TryParseWithSRM(chosenSrm, resourceName, out chosenResult))
                        {
                            result = chosenResult;
                        }
                    }
                }

                return result;
            }

            // This is reached only if no enabled implementation parses the name.
            throw cachedException ?? new VisaException(String.Format("Failed to parse {0}", resourceName));
        }

        private static bool TryParseWithSRM(IResourceManager srm, string resourceName, out ParseResult result)
        {
            try
            {
                // As in ParseFunc, a null result counts as a failure.
                result = ParseFunc(srm, resourceName);
                return true;
            }
            catch (Exception)
            {
#pragma warning disable S3984 // "Exceptions" should not be created without being thrown
                result = new ParseResult();
#pragma warning restore S3984 // "Exceptions" should not be created without being thrown
                return false;
            }
        }

        private static bool TryGetOrInstantiateSRM(VisaImplementation visa, SrmDictionary srms, out IResourceManager srm)
        {
            srm = null;

            // Disabled implementations are never instantiated or cached.
            if (visa.Enabled == false)
            {
                // Just skip those explicitly marked as disabled.
                return false;
            }

            if (srms.TryGetValue(visa, out srm))
            {
                // Get already instantiated SRM.
                return true;
            }

            try
            {
                // Instantiate new one, its assembly found in the vendor folder named by the vendor id in 4 hex digits.
                using var resolver = new VisaAssemblyResolver(new AssemblyName(visa.Location.Substring(visa.Location.IndexOf(',') + 1)).Name!, visa.ResourceManufacturerId.ToString("X4"), AssemblyLoadContext.Default);
                Type srmType = Type.GetType(visa.Location);
                // An instance that does not implement IResourceManager becomes null and is not
                // cached, so it is tried again on the next lookup.
                srm = Activator.CreateInstance(srmType) as IResourceManager;
                if (srm != null)
                {
                    srms.Add(visa, srm);
                    return true;
                }
            }
#pragma warning disable S108 // Nested blocks of code should not be left empty
            catch (Exception)
            {
                // Eat exception.
            }
#pragma warning restore S108 // Nested blocks of code should not be left empty

            // Failed to instantiate SRM.
            return false;
        }

        /// <summary>
        /// One static instance is shared by all calls; nothing synchronizes access to it.
        /// </summary>
        private static ConflictManager.ConflictManager _conflictManager = new ConflictManager.ConflictManager();
    }
}
