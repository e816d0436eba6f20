/*
 * Defines the status-returning table operations that ConflictManager calls, and supplies a default
 * implementation that forwards each one to NativeMethods. Every method returns the raw status code
 * and passes outputs back through ref parameters. Where the native call fills in text, the wrapper
 * passes a StringBuilder sized by a local constant and copies its contents into the ref string
 * afterward, whatever the status. The abstract base lets ConflictManager pick another
 * implementation by type name at run time.
 */
using System.Text;

namespace Calvarix.Visa.ConflictManager.Internal
{
    /// <summary>
    /// Methods with a 2 suffix take a short API type first to select which table is addressed; the
    /// rest act on the whole table or file.
    /// </summary>
    internal abstract class ConflictManagerApi
    {
        /// <summary>
        /// ConflictManager calls Initialize once in its constructor and Close once on disposal.
        /// </summary>
        public abstract int Initialize();
        public abstract int Close();

        /// <summary>
        /// Flags cross this boundary as ushort, with zero meaning false.
        /// </summary>
        public abstract int SetStoreConflictsOnly(ushort storeConflicts);
        public abstract int GetStoreConflictsOnly(ref ushort storeConflicts);
        public abstract int GetConflictTableFilename(ref string filename);

        public abstract int GetResourceCount2(short apiType, ref int numberRsrcs);
        public abstract int ClearResourceHandlersFromTable2(short apiType);
        public abstract int CreateHandler2(short apiType, ushort interfaceType, ushort interfaceNumber, string sessionType, string guid_SRM, short conflictHandlerType, string comments);
        public abstract int DeleteHandler2(short apiType, ushort interfaceType, ushort interfaceNumber, string sessionType, string guid_SRM);
        public abstract int DeleteHandlerByGUID2(short apiType, string guid_SRM);
        public abstract int DeleteResourceByIndex2(short apiType, int resourceIndex);
        public abstract int FindChosenHandler2(short apiType, ushort interfaceType, ushort interfaceNumber, string sessionType, ref string guid_SRM, ref short conflictHandlerType);
        /// <summary>
        /// Resources are addressed by zero-based index; the ref outputs describe the entry at that
        /// index, including how many handlers it has.
        /// </summary>
        public abstract int QueryResource2(short apiType, int resourceIndex, ref ushort interfaceType, ref ushort interfaceNumber, ref string sessionType, ref short numHandlers);
        /// <summary>
        /// handlerIndex runs from zero up to the numHandlers that QueryResource2 reported for the
        /// same resourceIndex.
        /// </summary>
        public abstract int QueryResourceHandler2(short apiType, int resourceIndex, int handlerIndex, ref string guid_SRM, ref short conflictHandlerType, ref string comments);

        public abstract int GetVisaPreferred2(short apiType, ref string guid_SRM);
        public abstract int SetVisaPreferred2(short apiType, string guid_SRM);

        public abstract int GetInstalledVisaCount2(short apiType, ref int numberOfVisas);
        public abstract int GetInstalledVisa2(short apiType, int index, ref ushort vendorID, ref string guid_SRM, ref string visaPathLocation, ref string visaFriendlyName, ref string comments);

        public abstract int GetVisaEnabled2(short apiType, string guid_SRM, ref ushort enabled);
        public abstract int SetVisaEnabled2(short apiType, string guid_SRM, ushort enabled);

        /// <summary>
        /// behavior is a FlushBehavior cast to short; positive returns carry information, not
        /// errors.
        /// </summary>
        public abstract int FlushConflictFile(short behavior, ref ushort fileOnDiskWasNewer);
        public abstract int GetIsDirty(ref ushort isDirty);
        public abstract int ReloadFile();
        public abstract int ClearEntireTable();

        protected ConflictManagerApi()
        {
        }

        /// <summary>
        /// One shared instance, used by every ConflictManager that does not get a type from the
        /// environment variable.
        /// </summary>
        public static readonly ConflictManagerApi Default = new NativeConflictManagerApi();

        private sealed class NativeConflictManagerApi : ConflictManagerApi
        {
            /// <summary>
            /// StringBuilder capacities for native calls: kGuidStringSize for GUID text, and
            /// kMaxStringSize for paths, names, resource classes and comments.
            /// </summary>
            private const int kMaxStringSize = 256;
            private const int kGuidStringSize = 39;

            public override int ClearEntireTable()
            {
                return NativeMethods.VISACM_ClearEntireTable();
            }

            public override int ClearResourceHandlersFromTable2(short apiType)
            {
                return NativeMethods.VISACM_ClearResourceHandlersFromTable2(apiType);
            }

            public override int Close()
            {
                return NativeMethods.VISACM_Close();
            }

            public override int CreateHandler2(short apiType, ushort interfaceType, ushort interfaceNumber, string sessionType, string guid_SRM, short conflictHandlerType, string comments)
            {
                return NativeMethods.VISACM_CreateHandler2(apiType, interfaceType, interfaceNumber, sessionType, guid_SRM, conflictHandlerType, comments);
            }

            public override int DeleteHandler2(short apiType, ushort interfaceType, ushort interfaceNumber, string sessionType, string guid_SRM)
            {
                return NativeMethods.VISACM_DeleteHandler2(apiType, interfaceType, interfaceNumber, sessionType, guid_SRM);
            }

            public override int DeleteHandlerByGUID2(short apiType, string guid_SRM)
            {
                return NativeMethods.VISACM_DeleteHandlerByGUID2(apiType, guid_SRM);
            }

            public override int DeleteResourceByIndex2(short apiType, int resourceIndex)
            {
                return NativeMethods.VISACM_DeleteResourceByIndex2(apiType, resourceIndex);
            }

            public override int FindChosenHandler2(short apiType, ushort interfaceType, ushort interfaceNumber, string sessionType, ref string guid_SRM, ref short conflictHandlerType)
            {
                StringBuilder guid_SRM_String = new(kGuidStringSize);
                int result = NativeMethods.VISACM_FindChosenHandler2(apiType, interfaceType, interfaceNumber, sessionType, guid_SRM_String, ref conflictHandlerType);
                // The text is copied out even when the call fails, so callers must check the
                // status before using guid_SRM.
                guid_SRM = guid_SRM_String.ToString();
                return result;
            }

            public override int FlushConflictFile(short behavior, ref ushort fileOnDiskWasNewer)
            {
                return NativeMethods.VISACM_FlushConflictFile(behavior, ref fileOnDiskWasNewer);
            }

            public override int GetConflictTableFilename(ref string filename)
            {
                StringBuilder filename_String = new(kMaxStringSize);
                // The filename buffer is read back whatever the result.
                int result = NativeMethods.VISACM_GetConflictTableFilename(filename_String);
                filename = filename_String.ToString();
                return result;
            }

            public override int GetInstalledVisa2(short apiType, int index, ref ushort vendorID, ref string guid_SRM, ref string visaPathLocation, ref string visaFriendlyName, ref string comments)
            {
                StringBuilder guid_SRM_String = new(kGuidStringSize);
                StringBuilder visaPathLocation_String = new(kMaxStringSize);
                StringBuilder visaFriendlyName_String = new(kMaxStringSize);
                StringBuilder comments_String = new(kMaxStringSize);
                // All four buffers are read back after the call whatever the result.
                int result = NativeMethods.VISACM_GetInstalledVisa2(apiType, index, ref vendorID, guid_SRM_String, visaPathLocation_String, visaFriendlyName_String, comments_String);
                guid_SRM = guid_SRM_String.ToString();
                visaPathLocation = visaPathLocation_String.ToString();
                visaFriendlyName = visaFriendlyName_String.ToString();
                comments = comments_String.ToString();
                return result;
            }

            public override int GetInstalledVisaCount2(short apiType, ref int numberOfVisas)
            {
                return NativeMethods.VISACM_GetInstalledVisaCount2(apiType, ref numberOfVisas);
            }

            public override int GetIsDirty(ref ushort isDirty)
            {
                return NativeMethods.VISACM_GetIsDirty(ref isDirty);
            }

            public override int GetResourceCount2(short apiType, ref int numberRsrcs)
            {
                return NativeMethods.VISACM_GetResourceCount2(apiType, ref numberRsrcs);
            }

            public override int GetStoreConflictsOnly(ref ushort storeConflicts)
            {
                return NativeMethods.VISACM_GetStoreConflictsOnly(ref storeConflicts);
            }

            public override int GetVisaEnabled2(short apiType, string guid_SRM, ref ushort enabled)
            {
                return NativeMethods.VISACM_GetVisaEnabled2(apiType, guid_SRM, ref enabled);
            }

            public override int GetVisaPreferred2(short apiType, ref string guid_SRM)
            {
                StringBuilder guid_SRM_String = new(kGuidStringSize);
                int result = NativeMethods.VISACM_GetVisaPreferred2(apiType, guid_SRM_String);
                guid_SRM = guid_SRM_String.ToString();
                return result;
            }

            public override int Initialize()
            {
                return NativeMethods.VISACM_Initialize();
            }

            public override int QueryResource2(short apiType, int resourceIndex, ref ushort interfaceType, ref ushort interfaceNumber, ref string sessionType, ref short numHandlers)
            {
                StringBuilder sessionType_String = new(kMaxStringSize);
                // The resource class arrives through this buffer and is copied out whatever the
                // result.
                int result = NativeMethods.VISACM_QueryResource2(apiType, resourceIndex, ref interfaceType, ref interfaceNumber, sessionType_String, ref numHandlers);
                sessionType = sessionType_String.ToString();
                return result;
            }

            public override int QueryResourceHandler2(short apiType, int resourceIndex, int handlerIndex, ref string guid_SRM, ref short conflictHandlerType, ref string comments)
            {
                StringBuilder guid_SRM_String = new(kGuidStringSize);
                StringBuilder comments_String = new(kMaxStringSize);
                // The GUID and comment buffers are copied out even when the handler index was not
                // found.
                int result = NativeMethods.VISACM_QueryResourceHandler2(apiType, resourceIndex, handlerIndex, guid_SRM_String, ref conflictHandlerType, comments_String);
                guid_SRM = guid_SRM_String.ToString();
                comments = comments_String.ToString();
                return result;
            }

            public override int ReloadFile()
            {
                return NativeMethods.VISACM_ReloadFile();
            }

            public override int SetStoreConflictsOnly(ushort storeConflicts)
            {
                return NativeMethods.VISACM_SetStoreConflictsOnly(storeConflicts);
            }

            public override int SetVisaEnabled2(short apiType, string guid_SRM, ushort enabled)
            {
                return NativeMethods.VISACM_SetVisaEnabled2(apiType, guid_SRM, enabled);
            }

            public override int SetVisaPreferred2(short apiType, string guid_SRM)
            {
                return NativeMethods.VISACM_SetVisaPreferred2(apiType, guid_SRM);
            }
        }
    }
}
