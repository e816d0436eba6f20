/*
 * A software module identified by a ProgID, with optional 32-bit and 64-bit module paths exposed
 * read-only from base fields. The short public constructor passes empty strings for both paths.
 */
namespace Calvarix.ConfigServer
{
    public sealed class CalvarixComSoftwareModule : SoftwareModule
    {
        public CalvarixComSoftwareModule(string name, string prefix, string progId, params Entity[] children)
            : this(name, prefix, progId, string.Empty, string.Empty, children)
        {
        }


        public CalvarixComSoftwareModule(string name, string prefix, string progId, string modulePath32, string modulePath64, params Entity[] children)
            : base(name, prefix, modulePath32, modulePath64, children)
        {
            // Checked with Requires.NotNullOrWhitespace before it is stored; the internal
            // constructors do not assign _progId.
            Requires.NotNullOrWhitespace(progId, "progId");
            _progId = progId;
        }

        internal CalvarixComSoftwareModule()
        {
        }

        internal CalvarixComSoftwareModule(SoftwareModule softwareModule)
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

        public string ProgID
        {
            get { return _progId; }
        }
    }

}
