#pragma warning disable 1591

namespace Calvarix.Visa.Internal
{
    internal static class VersionConstants
    {
        /// <summary>
        /// Assembly and file versions are kept equal; the specification version is tracked
        /// separately.
        /// </summary>
        public const string AssemblyVersion = "5.6.0.0";
        public const string AssemblyFileVersion = "5.6.0.0";
        public const string SpecificationVersion = "5.5.0.0";

        public const string CopyrightYearsRange = "2015";
    }
}
