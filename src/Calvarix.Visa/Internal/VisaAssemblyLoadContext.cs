/*
 * The load context of one vendor VISA implementation. It loads the vendor assembly from its
 * folder and answers the vendor's own dependencies from that folder too. Framework assemblies and
 * this Calvarix.Visa assembly are left to the default context (Load returns null), so the vendor
 * shares the application's interface types.
 */
using System.Reflection;
using System.Runtime.Loader;

namespace Calvarix.Visa.Internal;

/// <summary>
/// Isolates a VISA vendor assembly and its dependencies from other vendors.
/// </summary>
internal sealed class VisaAssemblyLoadContext : AssemblyLoadContext
{
    private static readonly string? _thisAssemblyName = typeof(VisaAssemblyLoadContext).Assembly.GetName().Name;

    private readonly string _directory;

    public VisaAssemblyLoadContext(AssemblyName visaAssemblyName, string visaAssemblyPath)
        : base(visaAssemblyName.Name)
    {
        _directory = Path.GetDirectoryName(visaAssemblyPath)!;
        VisaAssembly = LoadFromAssemblyPath(visaAssemblyPath);
    }

    /// <summary>Gets the vendor assembly this context was created for.</summary>
    public Assembly VisaAssembly { get; }

    protected override Assembly? Load(AssemblyName assemblyName)
    {
        if (assemblyName.Name == _thisAssemblyName)
            return null;

        string path = Path.Combine(_directory, assemblyName.Name + ".dll");
        return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
    }
}
