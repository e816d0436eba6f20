using System.Reflection;
using Calvarix.Visa.Internal;

[assembly: AssemblyVersion(VersionConstants.AssemblyVersion)]
[assembly: AssemblyFileVersion(VersionConstants.AssemblyFileVersion)]
[assembly: AssemblyInformationalVersion(VersionConstants.AssemblyVersion)]
