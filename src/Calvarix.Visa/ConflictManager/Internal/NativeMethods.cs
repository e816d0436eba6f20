/*
 * P/Invoke declarations of the conflict manager's native VISACM_* functions, one per call that
 * ConflictManagerApi makes. Strings go in as narrow C strings; text outputs are StringBuilder
 * buffers the caller sizes and the library fills. Every function returns a status code.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Calvarix.Visa.ConflictManager.Internal
{
    /// <summary>
    /// Each extern has no body; the runtime binds it to the library export named after the method
    /// when that method is first called.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The name has no extension, so the runtime adds the platform's usual library naming when
        /// it looks for the file.
        /// </summary>
        private const string kLibrary = "visaConfMgr";

        [DllImport(kLibrary)] internal static extern int VISACM_Initialize();
        [DllImport(kLibrary)] internal static extern int VISACM_Close();
        [DllImport(kLibrary)] internal static extern int VISACM_SetStoreConflictsOnly(ushort storeConflicts);
        /// <summary>
        /// The library writes the current setting back through the ref parameter; the int return is
        /// only the status code.
        /// </summary>
        [DllImport(kLibrary)] internal static extern int VISACM_GetStoreConflictsOnly(ref ushort storeConflicts);
        /// <summary>
        /// No length goes with this buffer, so the caller must set its capacity large enough for
        /// whatever the library writes.
        /// </summary>
        [DllImport(kLibrary)] internal static extern int VISACM_GetConflictTableFilename(StringBuilder filename);
        [DllImport(kLibrary)] internal static extern int VISACM_GetResourceCount2(short apiType, ref int numberRsrcs);
        [DllImport(kLibrary)] internal static extern int VISACM_ClearResourceHandlersFromTable2(short apiType);
        /// <summary>
        /// HandlerType's underlying type is short, so a cast value fits conflictHandlerType
        /// directly.
        /// </summary>
        [DllImport(kLibrary)] internal static extern int VISACM_CreateHandler2(short apiType, ushort interfaceType, ushort interfaceNumber, string sessionType, string guid_SRM, short conflictHandlerType, string comments);
        [DllImport(kLibrary)] internal static extern int VISACM_DeleteHandler2(short apiType, ushort interfaceType, ushort interfaceNumber, string sessionType, string guid_SRM);
        [DllImport(kLibrary)] internal static extern int VISACM_DeleteHandlerByGUID2(short apiType, string guid_SRM);
        [DllImport(kLibrary)] internal static extern int VISACM_DeleteResourceByIndex2(short apiType, int resourceIndex);
        /// <summary>
        /// Two results come back here: the GUID text fills the StringBuilder and the handler type
        /// is written through the ref short.
        /// </summary>
        [DllImport(kLibrary)] internal static extern int VISACM_FindChosenHandler2(short apiType, ushort interfaceType, ushort interfaceNumber, string sessionType, StringBuilder guid_SRM, ref short conflictHandlerType);
        /// <summary>
        /// The handler count comes back as a short, while QueryResourceHandler2 takes an int
        /// handler index.
        /// </summary>
        [DllImport(kLibrary)] internal static extern int VISACM_QueryResource2(short apiType, int resourceIndex, ref ushort interfaceType, ref ushort interfaceNumber, StringBuilder sessionType, ref short numHandlers);
        [DllImport(kLibrary)] internal static extern int VISACM_QueryResourceHandler2(short apiType, int resourceIndex, int handlerIndex, StringBuilder guid_SRM, ref short conflictHandlerType, StringBuilder comments);
        [DllImport(kLibrary)] internal static extern int VISACM_GetVisaPreferred2(short apiType, StringBuilder guid_SRM);
        [DllImport(kLibrary)] internal static extern int VISACM_SetVisaPreferred2(short apiType, string guid_SRM);
        [DllImport(kLibrary)] internal static extern int VISACM_GetInstalledVisaCount2(short apiType, ref int numberOfVisas);
        /// <summary>
        /// Four separate text buffers are filled, and each one needs its own capacity set by the
        /// caller before the call.
        /// </summary>
        [DllImport(kLibrary)] internal static extern int VISACM_GetInstalledVisa2(short apiType, int index, ref ushort vendorID, StringBuilder guid_SRM, StringBuilder visaPathLocation, StringBuilder visaFriendlyName, StringBuilder comments);
        [DllImport(kLibrary)] internal static extern int VISACM_GetVisaEnabled2(short apiType, string guid_SRM, ref ushort enabled);
        [DllImport(kLibrary)] internal static extern int VISACM_SetVisaEnabled2(short apiType, string guid_SRM, ushort enabled);
        /// <summary>
        /// FlushBehavior's underlying type is short, so a cast value fits behavior; the library
        /// reports through the ref ushort whether the file on disk was newer.
        /// </summary>
        [DllImport(kLibrary)] internal static extern int VISACM_FlushConflictFile(short behavior, ref ushort fileOnDiskWasNewer);
        [DllImport(kLibrary)] internal static extern int VISACM_GetIsDirty(ref ushort isDirty);
        [DllImport(kLibrary)] internal static extern int VISACM_ReloadFile();
        [DllImport(kLibrary)] internal static extern int VISACM_ClearEntireTable();
    }
}
