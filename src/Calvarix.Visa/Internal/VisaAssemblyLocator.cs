/*
 * Finds the folder that holds the vendor VISA implementation assemblies, scans it once into a
 * table keyed by library name and vendor ID, and creates a separate load context for each entry
 * when one is asked for. The folder comes from the CalvarixVisaVendorAssembliesPath variable if set.
 * Failing that, it comes from a subfolder of the VISA install location: on Windows that location
 * is found through an environment variable, then the registry, then a default folder, and
 * elsewhere it is a fixed package path. The last choice is a folder beside the entry assembly. All
 * disk scanning happens in the constructor, and GetLoadContext only reads the finished table. Each
 * installation builds its context lazily and holds it only through a weak reference.
 * VersionIsCloseEnough is the one version rule, and the resolver uses it too.
 */
using System.Reflection;
using System.Runtime.Loader;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace Calvarix.Visa.Internal;

/// <summary>
/// Manages locating VISA vendor assemblies and maintaining load contexts so they are isolated from eachother.
/// </summary>
/// <remarks>
/// A VISA library will install its own copy of the VISA interface assembly (Calvarix.Visa.dll), which it will
/// populate the targeted types in. Each VISA library has to use its own AssemblyLoadContext to prevent
/// any dependency conflicts between VISA libraries at the assembly level - eg a newer vendor's NI.Visa could
/// require a later version of the Calvarix.Visa if it utilized a feature in the library. However,
/// they will use the types defined in the VISA Interface Assembly from the application in which they were
/// loaded. This involves the application resolving the common assemblies within the App Domain
/// (AssemblyLoadContext.Default) and the vendor's own assemblies being resolved in their own ALC,
/// which will defer to the Default ALC for any common framework or VISA Interface assemblies.
/// </remarks>
internal sealed class VisaAssemblyLocator
{
    // This is only used for assembly binding purposes, rather than actual product version.
    private static readonly Version _thisAssemblyVersion = typeof(VisaAssemblyLocator).Assembly.GetName().Version!;

    /// <summary>
    /// Keys are the library folder name and the vendor folder name, compared as ordinal strings. A
    /// lookup only succeeds when the requested assembly's simple name matches the folder name
    /// exactly, including case.
    /// </summary>
    private readonly Dictionary<(string AssemblyName, string VendorId), VisaInstallation> _visaInstallations = new();

    /// <summary>
    /// Chains to the other constructor with the discovered folder, which may be null. In that case
    /// the table stays empty and every lookup returns null.
    /// </summary>
    public VisaAssemblyLocator()
        : this(GetVisaVendorAssembliesInstallDirectory())
    { }

    public VisaAssemblyLocator(string? vendorAssembliesInstallDir)
    {
        BuildAssemblyLocations(vendorAssembliesInstallDir);
    }

    // we accept assemblies with the same major and less or equal version than our own
    internal static bool VersionIsCloseEnough(Version? versionToTest)
    {
        // A reference that carries no version is accepted.
        if (versionToTest == null)
            return true;

        if (versionToTest == _thisAssemblyVersion)
            return true;

        if (versionToTest < _thisAssemblyVersion && versionToTest.Major == _thisAssemblyVersion.Major)
            return true;

        return false;
    }

    /// <summary>
    /// Gets the context for the assembly name based on the vendor id.
    /// </summary>
    /// <param name="assemblyName">The VISA implementation's assembly name, eg "NationalInstruments.Visa"</param>
    /// <param name="vendorId">The vendor ID based on the manufacturer ID in the VISA Resource Name</param>
    /// <returns>The load context for this assembly name and vendor ID, if one is found, otherwise null.</returns>
    internal VisaAssemblyLoadContext? GetLoadContext(AssemblyName assemblyName, string vendorId)
    {
        // Returns null when either the vendor or the library folder is absent. Otherwise the
        // installation supplies its cached context or builds a new one.
        if (_visaInstallations.TryGetValue((assemblyName.Name!, vendorId), out VisaInstallation? installation))
            return installation.GetLoadContext(assemblyName);
        else return null;
    }

    // Build the cache of available VISA install locations
    // Layers will be structured like <vendor_assemblies_directory>/<vendor_id_dir>/<assembly_version>/<assembly_name>
    // we use the version of the Calvarix.Visa interface to try to find the right one.
    private void BuildAssemblyLocations(string? vendorAssembliesInstallDir)
    {
        // null if not installed
        if (vendorAssembliesInstallDir == null)
            return;

        // Each direct subfolder is treated as one vendor, named by its folder name.
        foreach (string vendorIdDirPath in Directory.GetDirectories(vendorAssembliesInstallDir))
        {
            // This will be a 4 character/digit string identifying the VISA vendor (eg NI = 0x4E49)
            string vendorId = Path.GetFileName(vendorIdDirPath);

            // Every folder name at this level must parse as a Version, or Version.Parse throws and
            // construction fails. Example with this assembly at 2.3: folders 3.0, 2.2 and 2.1 are
            // tried in that order, 3.0 is skipped and 2.2 is used.
            foreach ((Version folderVersion, string versionFolderPath) in
                    Directory.GetDirectories(vendorIdDirPath)
                        .Select(versionFolder => (Version.Parse(Path.GetFileName(versionFolder)), versionFolder))
                        .OrderByDescending(x => x.Item1)) // try latest version folder first
            {
                // If this is lower than what we can load without binding redirects, skip it.
                if (!VersionIsCloseEnough(folderVersion))
                    continue;

                // check if the directory contains any VISA library files
                foreach (string visaLibraryDir in Directory.GetDirectories(versionFolderPath))
                {
                    string assemblyName = Path.GetFileName(visaLibraryDir);
                    var installation = new VisaInstallation(assemblyName, visaLibraryDir);
                    // Folder names within one directory are distinct and vendor folders differ, so
                    // Add never sees the same key twice in one scan.
                    _visaInstallations.Add((assemblyName, vendorId), installation);
                }
                // Only the newest acceptable version folder per vendor is registered. The break
                // runs even when that folder held no library folders, so older version folders are
                // never looked at.
                break;
            }
        }
    }

    // the app-local vendor assemblies directory, next to the entry assembly.
    private static string? GetApplicationLocalVendorAssembliesDirectory()
    {
        string? appDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location ?? string.Empty);
        // The caller checks whether this folder exists before using it. An entry assembly with no
        // location (or none at all) has no such folder.
        return appDirectory == null ? null : Path.Combine(appDirectory, "VisaVendorAssemblies");
    }

    // gets the VISA InstallPath from the Windows Registry or default install location.
    private static string? GetVisaInstallDirectory()
    {
        // allow this to be set via an environment variable
        string? installDir = Environment.GetEnvironmentVariable("VXIPNPPATH64");

        // we're done.
        if (installDir != null && Directory.Exists(installDir))
            return installDir;

        // Reached only when VXIPNPPATH64 is unset or names a missing folder. Any non-Windows
        // platform uses the fixed Linux package paths.
        if (OperatingSystem.IsWindows())
        {
            return GetVisaWindowsInstallDirectory();
        }
        else
        {
            return GetVisaLinuxInstallDirectory();
        }
    }

    /// <summary>
    /// Tries three sources in order and returns the first that exists: the environment variable,
    /// the Microsoft.NET/VendorAssemblies folder under the VISA install directory, then the
    /// app-local folder. Null means none of them was found.
    /// </summary>
    private static string? GetVisaVendorAssembliesInstallDirectory()
    {
        // allow this to be set via an environment variable
        string? installDir = Environment.GetEnvironmentVariable("CalvarixVisaVendorAssembliesPath");

        // we're done.
        if (installDir != null && Directory.Exists(installDir))
            return installDir;

        // On Linux this is the implementations.d path, which may not exist yet, so the existence
        // check below covers it too.
        string? visaInstallDirectory = GetVisaInstallDirectory();

        // user's don't have to use our installer, so this may not be present.
        if (visaInstallDirectory != null && Directory.Exists(visaInstallDirectory))
        {
            string vendorAssembliesDir = Path.Combine(visaInstallDirectory, "Microsoft.NET", "VendorAssemblies");

            if (Directory.Exists(vendorAssembliesDir))
                return vendorAssembliesDir;
        }

        // if all else fails, check the app-local user-specified location
        string? appLocalDir = GetApplicationLocalVendorAssembliesDirectory();
        return Directory.Exists(appLocalDir) ? appLocalDir : null;
    }

    /// <summary>
    /// Marks the method as Windows-only for the platform analyzer. It is called only behind the
    /// IsWindows check.
    /// </summary>
    [SupportedOSPlatform("windows")]
    private static string? GetVisaWindowsInstallDirectory()
    {
        using RegistryKey? visaInstallDirKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\VXIPNP_Alliance\VXIPNP\CurrentVersion");
        // A missing key, or a value that is not a string, gives null here and falls through to the
        // default folder.
        string? visaInstallDir = visaInstallDirKey?.GetValue("VXIPNPPATH") as string;

        if (visaInstallDir != null && Directory.Exists(visaInstallDir))
            return visaInstallDir;

        // Fallback under Program Files, used only when the registry gives nothing usable.
        string defaultInstallDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "CALVARIX Foundation", "VISA");
        if (Directory.Exists(defaultInstallDir))
            return defaultInstallDir;

        return null;
    }

    private static string? GetVisaLinuxInstallDirectory()
    {
        // The Debian-style path is checked first. The second call runs only when the first folder
        // is missing.
        string? visaInstallDir;
        // default install locations for debian's and rpm's
        if (DirectoryIfExists("/usr/lib/x86_64-linux-gnu/ivivisa", out visaInstallDir) ||
            // we have to support for some rpm based Linux distro's with different install locations
            DirectoryIfExists("/usr/lib64/ivivisa", out visaInstallDir))
            return visaInstallDir;

        return null;
    }

    // for Linux/MacOS we expect the ivivisa directory to be present in the base path.
    // we will append implementations.d to the base path if it exists, to get the implementations directory.
    internal static bool DirectoryIfExists(string basePath, out string? directory)
    {
        if (Directory.Exists(basePath))
        {
            // The implementations.d subfolder is appended without checking that it exists, so
            // callers must test the returned path themselves.
            directory = Path.Combine(basePath, "implementations.d");
            return true;
        }

        directory = null;
        return false;
    }

    /// <summary>
    /// Describes one library folder. The folder name doubles as the expected file name, so the file
    /// loaded is Path/AssemblyName.dll.
    /// </summary>
    private sealed class VisaInstallation
    {
        // AssemblyLoadContext can be garbage collected if the load contexts don't create strong references to each other chained from default ALC
        // so we need to keep a reference to the visa assembly load context to keep it from being garbage collected while we still have a reference to our assembly in the app domain (default ALC).
        // If/when the app releases the references it will have WeakReferences here, and can allow the GC to collect them.
        // Doing this without a weak ref would result in a strong reference chain from the default ALC to the VisaAssemblyLoadContext preventing it from being unloaded.
        private WeakReference<VisaAssemblyLoadContext>? _loadContextReference;

        public VisaInstallation(string assemblyName, string path)
        {
            AssemblyName = assemblyName;
            Path = path;
        }

        public string AssemblyName { get; }

        public string Path { get; }

        /// <summary>
        /// Callers may receive a different context instance over time, because a collected context
        /// is replaced by a fresh one that loads the same file.
        /// </summary>
        public VisaAssemblyLoadContext? GetLoadContext(AssemblyName visaAssemblyName)
        {
            VisaAssemblyLoadContext? loadContext = null;

            _loadContextReference?.TryGetTarget(out loadContext);
            // TryGetTarget leaves loadContext null both when nothing has been stored yet and when
            // the context has been collected, so both cases build a new one.
            if (loadContext == null)
            {
                // some manufacturers may change the name of the assembly such that it doesn't match the package.
                // this means we can't use the visaAssemblyName as our file name We have to omit the version as the
                // one we're given will be the Calvarix.Visa interface assembly which would be wrong three-fold.
                // 1. It's (usually) not the vendor assembly, so no assembly file to open or type to find will match
                // 2. The Major versions may not match between the interface assembly and the vendor assemblies
                // 3. The version may be higher than what we have cached (as we use only the major/minor version to cache it).
                // All that the version of our assembly being targeted does in the first place is
                // to get the vendor assembly directory path so we don't need it anymore.
                string visaAssemblyPath = System.IO.Path.Combine(Path, AssemblyName + ".dll");

                // Cache the loaded context
                loadContext = new VisaAssemblyLoadContext(visaAssemblyName, visaAssemblyPath);
                _loadContextReference = new WeakReference<VisaAssemblyLoadContext>(loadContext);
            }
            return loadContext;
        }
    }
}
