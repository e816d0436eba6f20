/*
 * Hooks assembly resolution so that one vendor VISA implementation, requested by simple name, is
 * loaded from its vendor folder into its own load context. The constructor subscribes to the
 * default context's Resolving event. The first request for the target name moves that subscription
 * from the default context to the vendor context, which then receives every later failed lookup.
 * References to this interface assembly at a close-enough version are always answered with the
 * copy already loaded, so both sides share its types. Dispose removes whichever subscriptions are
 * still in place.
 */
using System.Reflection;
using System.Runtime.Loader;

namespace Calvarix.Visa.Internal;

/// <summary>
/// Watches for the target VISA assembly binding for the load context it created for that assembly, and redirects to the VISA vendor assembly.
/// </summary>
/// <remarks>
/// Disposing this object stops this process from occurring, and allows some types to be collected.
/// </remarks>
internal sealed class VisaAssemblyResolver : IDisposable
{
    private static readonly Assembly _thisAssembly = typeof(VisaAssemblyResolver).Assembly;
    /// <summary>
    /// One locator per process, built with its parameterless constructor on first use, so the disk
    /// scan runs at most once and all resolvers share it. The default Lazy mode lets only one
    /// thread run the constructor.
    /// </summary>
    private static readonly Lazy<VisaAssemblyLocator> _assemblyLocatorLazy = new();

    private readonly string _visaAssemblyName;
    private readonly string _vendorId;
    private readonly AssemblyLoadContext _defaultLoadContext;

    // store it for disposing later if needed.
    private VisaAssemblyLoadContext? _visaLoadContext;

    /// <summary>
    /// The subscription happens in the constructor, so only lookups that fail after construction
    /// reach the handler.
    /// </summary>
    public VisaAssemblyResolver(string assemblyName, string vendorId, AssemblyLoadContext defaultLoadContext)
    {
        _vendorId = vendorId;
        _visaAssemblyName = assemblyName;
        _defaultLoadContext = defaultLoadContext;
        _defaultLoadContext.Resolving += HandleAssemblyResolving;
    }

    // Provides version leniency.
    // We have to manually perform the version leniency check here as we have to use one assembly reference,
    // and since the AssemblyLoadContext can't use binding redirection, it must always bind a reference to the actual
    // assembly that we ship as a dependency. We can overcome this by using a unique reference for each VISA assembly,
    // and resolving the references at runtime in our Resolving event handler where we can perform version leniency.
    internal static bool RefersToThisAssembly(AssemblyName resolvingAssemblyName)
    {
        AssemblyName thisAssemblyName = _thisAssembly.GetName();
        return resolvingAssemblyName.Name == thisAssemblyName.Name && VisaAssemblyLocator.VersionIsCloseEnough(resolvingAssemblyName.Version);
    }

    public void Dispose()
    {
        // Removing a handler that is no longer attached has no effect on a .NET event, so this
        // line runs unconditionally even after the first resolution has already detached it.
        _defaultLoadContext.Resolving -= HandleAssemblyResolving;
        if (_visaLoadContext != null)
        {
            _visaLoadContext.Resolving -= HandleAssemblyResolving;
            _visaLoadContext = null;
        }
    }

    /// <summary>
    /// This event will be called when the JIT compiler can't find an assembly, it gives us a
    /// chance to handle specific binding cases before failing to resolve the assembly.
    /// </summary>
    /// <param name="context">The load context for the assembly being resolved.</param>
    /// <param name="name">The name of the assembly that we want to resolve with this handler.</param>
    /// <returns>
    /// An assembly object (in this case the Calvarix.Visa.dll) is returned if it is determined this is
    /// a VISA Library assembly, we redirect its binding to the assembly owned by its VendorAssemblies
    /// folder. Returns null to fail binding otherwise.
    /// </returns>
    private Assembly? HandleAssemblyResolving(AssemblyLoadContext context, AssemblyName name)
    {
        // some vendor implementations reference the Calvarix.Visa.dll specifically, instead
        // of via the NI.Visa.dll (for example) so we have to handle that case here.
        if (RefersToThisAssembly(name))
        {
            // be successful - resolve this to this assembly which is loaded in the default ALC.
            return _thisAssembly;
        }

        // if we're already resolving it, call-through
        if (_visaLoadContext != null)
        {
            // Reached only after the vendor context exists. The request is handed to that
            // context's name-based load, unless it is that context's own failed lookup: its folder
            // and the default context were already searched, and asking it again would come back
            // here without end.
            return context == _visaLoadContext ? null : _visaLoadContext.LoadFromAssemblyName(name);
        }

        // We have to do another assembly resolution, since we can't be sure what version of the VISA vendor assembly we're going to load
        // To do this we will check if the vendor ID matches, and if so, we start resolving that assembly in our own ALC
        // First, unregister this handler so we don't get a stack overflow when the VISA Library Assembly targets the Calvarix.Visa Library.
        // We can still use our own ALC to load that assembly though as it calls into the Default ALC when it's resolving assemblies it binds to,
        // and hence we can utilize it.
        if (_visaAssemblyName == name.Name)
        {
            // The handler is removed before the load, so a nested failure for the same name in the
            // default context does not come back into this branch. If no context is found below,
            // the handler stays detached from both contexts, and later requests for this name fail
            // without another lookup.
            _defaultLoadContext.Resolving -= HandleAssemblyResolving;

            _visaLoadContext = _assemblyLocatorLazy.Value.GetLoadContext(name, _vendorId);

            // Didn't find an assembly for your vendor ID to load (e.g. it's not installed).
            if (_visaLoadContext == null)
                return null;

            // From here on, only the vendor context's failed lookups reach this handler.
            _visaLoadContext.Resolving += HandleAssemblyResolving;
            // we have to manually attempt to load this again, since the ALC won't do it.
            return _visaLoadContext.VisaAssembly;
        }

        // defer to the Default load context which will resolve it to the executable's bin folder
        // most likely returning null if it's a reference to another VISA library (as the VisaAssemblyResolver has
        // to utilize the TargetedAssemblyName==Calvarix.Visa to hook).
        return null;
    }
}
