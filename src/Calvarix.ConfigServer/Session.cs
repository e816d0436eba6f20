namespace Calvarix.ConfigServer
{
    using System;
    using System.Xml;

    /// <summary>
    /// Associates a physical name and soft panel, which can be used to instantiate an instrument driver.
    /// </summary>
    public class Session : ConfigurableComponent
    {
        /// <summary>
        /// The backing field lets deserialization set the module from a reference without the
        /// setter's data component cloning.
        /// </summary>
        private SoftwareModule _softwareModule;
        private HardwareAsset _hardwareAsset;

        /// <summary>
        /// Gets the name of the software module referenced by this session.
        /// </summary>
        public string SoftwareModuleName { get; private set; } = string.Empty;

        /// <summary>
        /// Creates a new instance of the <see cref="Session"/> class.
        /// </summary>
        /// <param name="name">The name of the session.</param>
        /// <param name="children">The data components, hardware asset, and virtual names to add immediately to the new instance.</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="name"/> is empty or contains invalid characters.
        /// </exception>
        public Session(string name, params Entity[] children)
            : base(name)
        {
            // VirtualNames has to exist before the loop, which may add virtual names.
            VirtualNames = new VirtualNameCollection(this);
            foreach (var child in children)
            {
                if (child is HardwareAsset hardwareAsset)
                {
                    // Only one hardware asset is allowed. A second one in the children throws
                    // instead of replacing the first.
                    if (HardwareAsset != null)
                    {
                        throw ErrorService.SingleChildOfTypeAllowed(hardwareAsset, this);
                    }

                    HardwareAsset = hardwareAsset;
                }
                else if (child is SoftwareModule softwareModule)
                {
                    // Only one software module is allowed. A second one in the children throws.
                    if (SoftwareModule != null)
                    {
                        throw ErrorService.SingleChildOfTypeAllowed(softwareModule, this);
                    }

                    SoftwareModule = softwareModule;
                }
                else if (child is VirtualName virtualName)
                {
                    VirtualNames.Add(virtualName);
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
        /// Creates a new instance of the <see cref="Session"/> class. This constructor is called by
        /// the serializer.
        /// </summary>
        internal Session()
        {
            VirtualNames = new VirtualNameCollection(this);
        }

        internal override string XmlElementName => "CalvarixSession";

        internal override IEntityCollection GetMasterCollection(ConfigStore configStore)
        {
            return configStore.Sessions;
        }

        /// <summary>
        /// Gets a collection of virtual names.
        /// </summary>
        public VirtualNameCollection VirtualNames { get; }

        /// <summary>
        /// Gets or sets the hardware asset referenced by this session.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// The hardware asset is not a part of the associated <see cref="ConfigStore"/> (see <see cref="Entity.ConfigStore"/>).
        /// </exception>
        public HardwareAsset HardwareAsset
        {
            get
            {
                return _hardwareAsset;
            }

            set
            {
                // Membership is checked only when the session belongs to a store. Sessions built
                // outside a store are checked again on insertion.
                if ((value != null) && (ConfigStore != null))
                {
                    if (!ConfigStore.HardwareAssets.TryGetValue(value.Name, out var configStoreHardwareAsset))
                    {
                        throw ErrorService.EntityNotInConfigStore(value, this);
                    }
                    else if (value != configStoreHardwareAsset)
                    {
                        throw ErrorService.EntityAlreadyInConfigStore(value, this);
                    }
                }

                _hardwareAsset = value;
            }
        }

        /// <summary>
        /// Gets the software module referenced by this session.
        /// </summary>
        public SoftwareModule SoftwareModule
        {
            get
            {
                return _softwareModule;
            }

            internal set
            {
                // The clone step runs only for a new, non-null module. Setting null keeps
                // SoftwareModuleName, so the module can be re-linked by name later.
                if ((value != _softwareModule) && (value != null))
                {
                    SoftwareModuleName = value.Name;
                    foreach (var configStoreDataComponent in value.DataComponents)
                    {
                        // Required components are replaced by writable copies, so the session
                        // edits its own copy and never the module's read-only instance.
                        if (configStoreDataComponent.UsedInSession == SessionUsage.Required)
                        {
                            // Any existing component with that name is removed first, so Add does
                            // not fail on a duplicate name.
                            _ = DataComponents.Remove(configStoreDataComponent.Name);
                            var clonedDataComponent = (DataComponent)configStoreDataComponent.Clone();
                            clonedDataComponent.ReadOnly = false;
                            DataComponents.Add(clonedDataComponent);
                        }
                    }
                }

                _softwareModule = value;
            }
        }

        /// <inheritdoc />
        protected override void WriteElement(XmlWriter writer)
        {
            base.WriteElement(writer);
            HardwareAsset?.SerializeReference(writer);
            if (SoftwareModule != null)
            {
                writer.WriteStartElement("CalvarixSoftwareModuleRef");
                // The module is written as an idref only, so it must already have its id when the
                // session is serialized.
                writer.WriteAttributeString("idref", SoftwareModule.Id);
                writer.WriteEndElement();
            }

            VirtualNames.Serialize(writer);
            // The name is also written, so the module link can be restored by name when the module
            // is added after the session.
            writer.WriteElementString("SoftwareModuleName", SoftwareModuleName);
        }

        /// <inheritdoc />
        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            switch (reader.Name)
            {
                case "CalvarixHardwareAsset":
                    _hardwareAsset = (HardwareAsset)new HardwareAsset().Deserialize(reader, configStore);
                    break;
                case "CalvarixSoftwareModuleRef":
                    // A placeholder module is deserialized from the reference element. This
                    // assignment bypasses the setter and its cloning.
                    _softwareModule = (SoftwareModule)new SoftwareModule().Deserialize(reader, configStore);
                    break;
                case "SoftwareModuleName":
                    SoftwareModuleName = reader.ReadElementContentAsString();
                    break;
                case "VirtualNames":
                    VirtualNames.Deserialize(reader, configStore);
                    break;
                default:
                    return base.ReadElement(reader, configStore);
            }

            return true;
        }
    }
}
