/*
 * A software module identified by an assembly-qualified class name; its public constructor passes
 * empty 32-bit and 64-bit module paths to the base.
 */
namespace Calvarix.ConfigServer
{
    public sealed class CalvarixNetSoftwareModule : SoftwareModule
    {
        public CalvarixNetSoftwareModule(string name, string assemblyQualifiedClassName, string prefix, params Entity[] children)
            : base(name, prefix, string.Empty, string.Empty, children)
        {
            // Checked before it is stored; the internal constructors leave
            // _assemblyQualifiedClassName unassigned.
            Requires.NotNullOrWhitespace(assemblyQualifiedClassName, "assemblyQualifiedClassName");
            _assemblyQualifiedClassName = assemblyQualifiedClassName;
        }

        internal CalvarixNetSoftwareModule()
        {
        }

        internal CalvarixNetSoftwareModule(SoftwareModule softwareModule)
            : base(softwareModule)
        {
        }

        public string AssemblyQualifiedClassName
        {
            get { return _assemblyQualifiedClassName; }
        }
    }
}
