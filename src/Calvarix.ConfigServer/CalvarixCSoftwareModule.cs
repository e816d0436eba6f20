/*
 * A software module variant that only adds public read access to the 32-bit and 64-bit module
 * paths held in the base class's fields; all construction, including copying from another
 * SoftwareModule, is left to the base.
 */
namespace Calvarix.ConfigServer
{
    public sealed class CalvarixCSoftwareModule : SoftwareModule
    {
        public CalvarixCSoftwareModule(string name, string prefix, string modulePath32, string modulePath64, params Entity[] children)
            : base(name, prefix, modulePath32, modulePath64, children)
        {
        }

        internal CalvarixCSoftwareModule()
        {
        }

        internal CalvarixCSoftwareModule(SoftwareModule softwareModule)
            : base(softwareModule)
        {
        }

        public string ModulePath32
        {
            get { return _modulePath32; }
        }

        public string ModulePath64
        {
            get { return _modulePath64; }
        }
    }
}
