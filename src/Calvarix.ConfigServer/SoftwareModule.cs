namespace Calvarix.ConfigServer
{
    using System.Xml;

    /// <summary>
    /// An instance of the shared component model that maps an CALVARIX interface to
    /// a specific CALVARIX-COM DLL, CALVARIX.NET assembly, or CALVARIX-C DLL.
    /// </summary>
    public class SoftwareModule : ConfigurableComponent
    {
        /// <summary>
        /// Creates a new instance of the <see cref="SoftwareModule"/> class.
        /// </summary>
        /// <param name="name">The name of the software module.</param>
        /// <param name="prefix">The API prefix of the software module.</param>
        /// <param name="children">The physical names, published APIs, and data components to add immediately to the new instance.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="name"/> or <paramref name="prefix"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="name"/> or <paramref name="prefix"/> is empty or contains invalid characters.
        /// </exception>
        public SoftwareModule(string name, string prefix, params Entity[] children)
            : this(name, prefix, string.Empty, string.Empty, children)
        {
        }

        protected string _modulePath32 = string.Empty;
        protected string _modulePath64 = string.Empty;
        protected string _progId = string.Empty;
        protected string _assemblyQualifiedClassName = string.Empty;

        /// <summary>
        /// Gets the API prefix of the software module.
        /// </summary>
        public string Prefix { get; internal set; } = string.Empty;

        /// <summary>
        /// Gets or sets a comma-separated list of the instrument models supported by this software module.
        /// </summary>
        public string SupportedInstrumentModels { get; set; } = string.Empty;

        /// <summary>
        /// Creates a new instance of the <see cref="SoftwareModule"/> class.
        /// </summary>
        /// <param name="name">The name of the software module.</param>
        /// <param name="prefix">The API prefix of the software module.</param>
        /// <param name="modulePath32">The 32-bit module path of the software module.</param>
        /// <param name="modulePath64">The 64-bit module path of the software module.</param>
        /// <param name="children">The physical names, published APIs, and data components to add immediately to the new instance.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="name"/> or <paramref name="prefix"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="name"/> or <paramref name="prefix"/> is empty or contains invalid characters.
        /// </exception>
        protected SoftwareModule(string name, string prefix, string modulePath32, string modulePath64, params Entity[] children)
            : base(name)
        {
            // The path fields are set before the collections are created, and the collections are
            // created before children are added to them.
            _modulePath32 = modulePath32;
            _modulePath64 = modulePath64;
            Prefix = prefix;
            PhysicalNames = new PhysicalNameCollection(this);
            PublishedAPIs = new PublishedApiCollection(this);
            foreach (var child in children)
            {
                if (child is PhysicalName physicalName)
                {
                    PhysicalNames.Add(physicalName);
                }
                else if (child is PublishedApi publishedApi)
                {
                    PublishedAPIs.Add(publishedApi);
                }
                else if (child is DataComponent dataComponent)
                {
                    DataComponents.Add(dataComponent);
                }
                else
                {
                    throw ErrorService.InvalidChild(child, this);
                }
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SoftwareModule"/> class as a copy of another software module.
        /// </summary>
        /// <param name="softwareModule">The software module to copy.</param>
        internal SoftwareModule(SoftwareModule softwareModule)
            : base(softwareModule.Name)
        {
            // The copy keeps the source's Id, so existing idrefs still resolve to the new
            // instance.
            Id = softwareModule.Id;
            Description = softwareModule.Description;
            Prefix = softwareModule.Prefix;
            _modulePath32 = softwareModule._modulePath32;
            _modulePath64 = softwareModule._modulePath64;
            _progId = softwareModule._progId;
            _assemblyQualifiedClassName = softwareModule._assemblyQualifiedClassName;
            SupportedInstrumentModels = softwareModule.SupportedInstrumentModels;
            PhysicalNames = new PhysicalNameCollection(this);
            PublishedAPIs = new PublishedApiCollection(this);
            // The children are added to the copy's collections. These shared instances are the
            // same ones the source holds.
            foreach (var dataComponent in softwareModule.DataComponents)
            {
                DataComponents.Add(dataComponent);
            }

            foreach (var physicalName in softwareModule.PhysicalNames)
            {
                PhysicalNames.Add(physicalName);
            }

            foreach (var publishedApi in softwareModule.PublishedAPIs)
            {
                PublishedAPIs.Add(publishedApi);
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SoftwareModule"/> class. This constructor is called by
        /// the serializer.
        /// </summary>
        internal SoftwareModule()
        {
            PhysicalNames = new PhysicalNameCollection(this);
            PublishedAPIs = new PublishedApiCollection(this);
        }

        internal override string XmlElementName => "CalvarixSoftwareModule";

        internal override IEntityCollection GetMasterCollection(ConfigStore configStore)
        {
            return configStore.SoftwareModules;
        }

        /// <summary>
        /// Gets a collection of physical names.
        /// </summary>
        public PhysicalNameCollection PhysicalNames { get; }

        /// <summary>
        /// Gets a collection of CALVARIX published APIs.
        /// </summary>
        public PublishedApiCollection PublishedAPIs { get; }

        /// <inheritdoc />
        protected override void WriteElement(XmlWriter writer)
        {
            base.WriteElement(writer);
            // The 32-bit path is written under the plain "ModulePath" element, and ReadElement
            // maps it back to _modulePath32.
            writer.WriteElementString("ModulePath", _modulePath32);
            writer.WriteElementString("Prefix", Prefix);
            writer.WriteElementString("ProgID", _progId);
            writer.WriteElementString("SupportedInstrumentModels", SupportedInstrumentModels);
            PhysicalNames.Serialize(writer);
            PublishedAPIs.Serialize(writer);
            writer.WriteElementString("AssemblyQualifiedClassName", _assemblyQualifiedClassName);
            writer.WriteElementString("ModulePath64", _modulePath64);
        }

        /// <inheritdoc />
        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            switch (reader.Name)
            {
                case "ModulePath":
                    _modulePath32 = reader.ReadElementContentAsString();
                    break;
                case "ModulePath64":
                    _modulePath64 = reader.ReadElementContentAsString();
                    break;
                case "Prefix":
                    Prefix = reader.ReadElementContentAsString();
                    break;
                case "SupportedInstrumentModels":
                    SupportedInstrumentModels = reader.ReadElementContentAsString();
                    break;
                case "PhysicalNames":
                    PhysicalNames.Deserialize(reader, configStore);
                    break;
                case "PublishedAPIs":
                    PublishedAPIs.Deserialize(reader, configStore);
                    break;
                case "ProgID":
                    _progId = reader.ReadElementContentAsString();
                    break;
                case "AssemblyQualifiedClassName":
                    _assemblyQualifiedClassName = reader.ReadElementContentAsString();
                    break;
                default:
                    return base.ReadElement(reader, configStore);
            }

            return true;
        }

        /// <inheritdoc />
        protected override Entity AfterDeserializeEntityDefinition()
        {
            // After loading, the module is replaced by a typed subclass. The first COM or .NET API
            // found decides the type at once.
            var hasCalvarixC = false;
            foreach (var publishedApi in PublishedAPIs)
            {
                if (publishedApi.Type == CalvarixPublishedApiTypeNames.CalvarixCom)
                {
                    return new CalvarixComSoftwareModule(this);
                }
                else if (publishedApi.Type == CalvarixPublishedApiTypeNames.CalvarixNet)
                {
                    return new CalvarixNetSoftwareModule(this);
                }
                else
                {
                    // A C type only counts if no COM or .NET API appears anywhere in the list,
                    // because either one returns early.
                    hasCalvarixC |= publishedApi.Type == CalvarixPublishedApiTypeNames.CalvarixC;
                }
            }

            // A module with no recognised API type stays a plain SoftwareModule.
            if (!hasCalvarixC)
            {
                return this;
            }

            return new CalvarixCSoftwareModule(this);
        }
    }
}
