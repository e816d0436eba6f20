using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Microsoft.Win32;

namespace Calvarix.ConfigServer
{
    /// <summary>
    /// Represents a configuration store.
    /// </summary>
    public class ConfigStore
    {
        /// <summary>
        /// Default file name of a local config store.
        /// </summary>
        public const string LocalConfigStoreFileName = "calvarix.config";

        /// <summary>
        /// Counter behind CreateNextId. It is reset to 1 by AssignIds before every serialization,
        /// so ids restart at "p1" on each save and are stable only within one written file.
        /// </summary>
        private int _idInteger;

        /// <summary>
        /// Resolves the location specified by the location and loads or creates the <see cref="ConfigStore"/> object but does not validate the object against
        /// the schema as it is being deserialized.
        /// </summary>
        /// <param name="location">The location of the file specifying the config store.</param>
        /// <returns>A <see cref="ConfigStore"/> loaded with the configuration store information.</returns>
        public static ConfigStore LoadWithoutValidation(ConfigStoreLocation location = ConfigStoreLocation.Master)
        {
            return LoadWithoutValidation(ResolveConfigStoreLocation(location));
        }

        /// <summary>
        /// Loads a <see cref="ConfigStore"/> object from a file.
        /// </summary>
        /// <param name="location">The location of the file specifying the config store.</param>
        /// <returns>A <see cref="ConfigStore"/> loaded with the configuration store information.</returns>
        public static ConfigStore LoadWithoutValidation(string location)
        {
            return Load(location, false);
        }

        /// <summary>
        /// Loads a <see cref="ConfigStore"/> object from a file. The ConfigStore is validated against its schema as it is being deserialized.
        /// </summary>
        /// <param name="location"> <see cref="ConfigStoreLocation"/> your process
        /// will attempt to resolve the location of the config store based
        /// on the location you specify. <see cref="ConfigStoreLocation.ProcessDefault"/> can throw arguments exception
        /// if no process default location has been specified using <see cref="ProcessDefaultLocation"/>.</param>
        /// <returns>A <see cref="ConfigStore"/> loaded with the configuration store information.</returns>
        public static ConfigStore Load(ConfigStoreLocation location = ConfigStoreLocation.Master)
        {
            return Load(ResolveConfigStoreLocation(location), true);
        }

        /// <summary>
        /// Maps the enum to a file path. Master reads the registry and throws if the key or value
        /// is missing; ProcessDefault reads the environment variable and throws ArgumentException
        /// when it is unset, empty or only whitespace, since the getter trims it.
        /// </summary>
        private static string ResolveConfigStoreLocation(ConfigStoreLocation location)
        {
            switch (location)
            {
                case ConfigStoreLocation.Master:
                    return GetMasterLocation();
                case ConfigStoreLocation.ProcessDefault:
                    string processDefault = ProcessDefaultLocationFromEnvironment;
                    if (string.IsNullOrEmpty(processDefault))
                    {
                        throw new ArgumentException("Process default location has not be set.");
                    }
                    return processDefault;
                default:
                    throw new ArgumentException(
                        $"Unexpected value for {nameof(ConfigStoreLocation)}: {location}");
            }
        }

        /// <summary>
        /// Loads a <see cref="ConfigStore"/> object from a file. The ConfigStore is validated against its schema as it is being deserialized.
        /// </summary>
        /// <param name="location">The location of the file specifying the config store.</param>
        /// <returns>A <see cref="ConfigStore"/> loaded with the configuration store information.</returns>
        /// <remarks>
        /// <para>
        /// Use caution when calling this overload. The config store is resolved based on how the location parameter is defined.
        /// <list type="number">
        /// <item>
        /// If you supply an absolute path to a file on disk, that file is loaded.
        /// </item>
        /// <item>
        /// If you supply a file name with NO directory (null or empty string), the config store load procedure resolves the location to the master location.
        /// </item>
        /// </list>
        /// </para>
        /// </remarks>
        public static ConfigStore Load(string location)
        {
            return Load(location, true);
        }

        /// <summary>
        /// A null or empty location falls back to the master location, so Load(null) and Load("")
        /// read the master store and never throw for a missing path.
        /// </summary>
        private static ConfigStore Load(string location, bool validate)
        {
            XmlReaderSettings settings = validate
                ? XmlReaderSettingsWithValidation : XmlReaderSettingsNoValidation;
            return new ConfigStore(string.IsNullOrEmpty(location) ? GetMasterLocation() : location, settings);
        }

        public static void Validate(ConfigStoreLocation location = ConfigStoreLocation.Master)
        {
            Validate(ResolveConfigStoreLocation(location));
        }

        /// <summary>
        /// Loads the whole document through the validating reader only for its side effect: schema
        /// errors surface as exceptions from XmlDocument.Load, and nothing is returned or kept.
        /// </summary>
        public static void Validate(string location)
        {
            using (StringReader stringReader = new StringReader(File.ReadAllText(location)))
            using (XmlReader reader = XmlReader.Create(stringReader, XmlReaderSettingsWithValidation))
            {
                XmlDocument document = new XmlDocument();
                document.Load(reader);
            }
        }

        /// <summary>
        /// Reads the schema from SchemaLocation under the no-namespace target. This runs once, from
        /// the static SchemaSet initializer, so a missing or invalid schema file fails the first
        /// use of the type as a whole, including loads without validation.
        /// </summary>
        private static XmlSchemaSet CreateSchemaSet()
        {
            string schemaString = File.ReadAllText(SchemaLocation);
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            schemaSet.Add(string.Empty, XmlReader.Create(new StringReader(schemaString)));
            return schemaSet;
        }

        /// <summary>
        /// Gets the location of the master store, which is the default store used by the CALVARIX Config Server components.
        /// </summary>
        /// <value> <see cref="string" /> </value>
        public static string GetMasterLocation()
        {
            // Opened read-only under HKLM. Which registry view (32- or 64-bit) is seen depends on
            // the bitness of the process, so the two can resolve different master stores.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALVARIX\ConfigurationServer"))
            {
                // A missing key (null) and a missing value both end in the same exception; a
                // non-string value would fail the cast instead.
                return (string)(key?.GetValue("MasterStore")) ?? throw ErrorService.CannotFindMasterStoreLocationInRegistry;
            }
        }

        /// <summary>
        /// Also evaluates MasterLocation from its initializer, so creating any ConfigStore, even an
        /// empty one in memory, requires the master store registry entry.
        /// </summary>
        public ConfigStore(params Entity[] children)
        {
            Initialize();
            Add(children);
        }

        /// <summary>
        /// Adds one or more child entities to the <see cref="ConfigStore"/>.
        /// </summary>
        /// <param name="children">Child <see cref="Entity"/> objects.</param>
        /// <seealso cref="ConfigStore.Save(string)"/>
        public void Add(params Entity[] children)
        {
            foreach (Entity child in children)
            {
                if (child is PublishedApi ||
                    child is HardwareAsset ||
                    child is SoftwareModule ||
                    child is DriverSession ||
                    child is LogicalName ||
                    child is Session)
                {
                    continue;
                }
                throw ErrorService.InvalidConfigStoreChild(child);
            }
            foreach (Entity child in children)
            {
                if (child is PublishedApi publishedApi)
                {
                    PublishedApis.Add(publishedApi);
                }
            }
            foreach (Entity child in children)
            {
                if (child is HardwareAsset hardwareAsset)
                {
                    HardwareAssets.Add(hardwareAsset);
                }
            }
            foreach (Entity child in children)
            {
                if (child is SoftwareModule softwareModule)
                {
                    SoftwareModules.Add(softwareModule);
                }
            }
            // DriverSession is matched first, since it is also a Session; DriverSessions.Add
            // mirrors it into Sessions.
            foreach (Entity child in children)
            {
                switch (child)
                {
                    case DriverSession driverSession:
                        DriverSessions.Add(driverSession);
                        continue;
                    case Session session:
                        Sessions.Add(session);
                        break;
                }
            }
            foreach (Entity child in children)
            {
                if (child is LogicalName logicalName)
                {
                    LogicalNames.Add(logicalName);
                }
            }
        }

        /// <summary>
        /// Reads the whole file into memory first and parses from a string, so the file handle is
        /// released before deserialization starts. ActualLocation is set before parsing, so it
        /// holds the path even if parsing throws later.
        /// </summary>
        private ConfigStore(string location, XmlReaderSettings readerSettings)
        {
            Initialize();
            ActualLocation = location;

            using (StringReader stringReader = new StringReader(File.ReadAllText(location)))
            using (XmlReader reader = XmlReader.Create(stringReader, readerSettings))
            {
                // Skips any declaration or leading nodes so that ReadStartElement sees the root
                // element.
                reader.MoveToContent();
                Deserialize(reader);
            }
        }

        private void Initialize()
        {
            DriverSessions = new DriverSessionCollection(this);
            HardwareAssets = new HardwareAssetCollection(this);
            LogicalNames = new LogicalNameCollection(this);
            PublishedApis = new PublishedApiCollection(this);
            Sessions = new SessionCollection(this);
            SoftwareModules = new SoftwareModuleCollection(this);
        }

        /// <summary>
        /// Both sides trim; setting null stores an empty string, which ResolveConfigStoreLocation
        /// treats as unset. The variable is process-wide and is read on every resolve, not cached.
        /// </summary>
        private static string ProcessDefaultLocationFromEnvironment
        {
            get => Environment.GetEnvironmentVariable("IVICONFIGSERVERDEFAULT")?.Trim() ?? string.Empty;
            set => Environment.SetEnvironmentVariable("IVICONFIGSERVERDEFAULT", value?.Trim() ?? string.Empty);
        }

        /// <summary>
        /// Convenience method to get and set the value in the environment variable IVICONFIGSERVERDEFAULT.
        /// 
        /// Setting this property sets the environment variable. Getting this property reads the value of the environment variable. 
        /// </summary>
        /// <seealso cref="ConfigStore.Load(string)"/>
        /// <seealso cref="ConfigStore.Load(ConfigStoreLocation)"/>
        public static string ProcessDefaultLocation
        {
            get => ProcessDefaultLocationFromEnvironment;
            set => ProcessDefaultLocationFromEnvironment = value;
        }

        /// <summary>
        /// Gets the description specified in the <see cref="ConfigStore"/>.
        /// </summary>
        public string Description { get; private set; } =
                "The CALVARIX Configuration Server allows access to and modification of an CALVARIX configuration store.";

        /// <summary>
        /// Gets the absolute path to the file that this config store was read from.
        /// </summary>
        public string ActualLocation { get; private set; } = string.Empty;

        /// <summary>
        /// Gets the absolute path to the master location at the time this <see cref="ConfigStore"/> object was created.
        /// The master location can change between when instances of <see cref="ConfigStore"/> are created.
        /// </summary>
        public string MasterLocation { get; } = GetMasterLocation();

        /// <summary>
        /// Gets the revision number of the implementation of the CALVARIX.ConfigServer which is specified in the <see cref="ConfigStore"/>.
        /// </summary>
        public string Revision { get; } = Assembly.GetExecutingAssembly().GetName().Version.ToString(4);

        /// <summary>
        /// Reported bitness is that of the running process, not of the machine.
        /// </summary>
        public string Name { get; } = "CALVARIX Configuration Server (" + (Entity.Is32BitProcess ? "32" : "64") + "-bit .NET)";

        public string Vendor { get; } = "CALVARIX Foundation, Inc.";

        /// <summary>
        /// Gets the major version of the CALVARIX Configuration Store Specification to which this implementation of the
        /// CALVARIX.ConfigServer complies.
        /// </summary>
        public int SpecificationMajorVersion
        {
            get { return 3; }
        }

        /// <summary>
        /// Gets the minor version of the CALVARIX Configuration Store Specification to which this implementation of the
        /// CALVARIX.ConfigServer complies.
        /// </summary>
        public int SpecificationMinorVersion
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the <see cref="PublishedApiCollection"/> of the <see cref="ConfigStore"/>.
        /// </summary>
        public PublishedApiCollection PublishedApis { get; private set; }

        /// <summary>
        /// Gets the <see cref="SoftwareModuleCollection"/> of the <see cref="ConfigStore"/>.
        /// </summary>
        public SoftwareModuleCollection SoftwareModules { get; private set; }

        /// <summary>
        /// Gets the <see cref="HardwareAssetCollection"/> of the <see cref="ConfigStore"/>.
        /// </summary>
        public HardwareAssetCollection HardwareAssets { get; private set; }

        /// <summary>
        /// Gets the <see cref="DriverSessionCollection"/> of the <see cref="ConfigStore"/>.
        /// </summary>
        public DriverSessionCollection DriverSessions { get; private set; }

        /// <summary>
        /// Gets the <see cref="SessionCollection"/> of the <see cref="ConfigStore"/>.
        /// </summary>
        public SessionCollection Sessions { get; private set; }

        /// <summary>
        /// Gets the <see cref="LogicalNameCollection"/> of the <see cref="ConfigStore"/>.
        /// </summary>
        public LogicalNameCollection LogicalNames { get; private set; }

        /// <summary>
        /// Loops until the closing root tag. Descriptive and location elements written by Serialize
        /// are skipped on read, so the values come from this process (assembly version, registry,
        /// environment) rather than from the file. Any other unknown element throws. Each branch
        /// must consume its whole element or the loop never advances.
        /// </summary>
        internal void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement("CalvarixConfigStore");
            while (reader.Name != "CalvarixConfigStore")
            {
                switch (reader.Name)
                {
                    case "Name":
                    case "SpecificationMajorVersion":
                    case "SpecificationMinorVersion":
                    case "MasterLocation":
                    case "ActualLocation":
                    case "ProcessDefaultLocation":
                    case "Vendor":
                    case "Revision":
                        reader.Skip();
                        break;
                    case "Description":
                        Description = reader.ReadElementContentAsString();
                        break;
                    case "PublishedAPIs":
                        PublishedApis.Deserialize(reader, this);
                        break;
                    case "SoftwareModules":
                        SoftwareModules.Deserialize(reader, this);
                        break;
                    case "HardwareAssets":
                        HardwareAssets.Deserialize(reader, this);
                        break;
                    case "DriverSessions":
                        DriverSessions.Deserialize(reader, this);
                        break;
                    case "Sessions":
                        Sessions.Deserialize(reader, this);
                        break;
                    case "LogicalNames":
                        LogicalNames.Deserialize(reader, this);
                        break;
                    default:
                        throw ErrorService.UnexpectedXmlElement(reader.Name);
                }
            }
            // Consumes the closing root tag left by the loop.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Saves the config store to the specified config store location.
        /// </summary>
        /// <seealso cref="ConfigStore.Load(ConfigStoreLocation)" />
        public void Save(ConfigStoreLocation location = ConfigStoreLocation.Master)
        {
            Save(ResolveConfigStoreLocation(location));
        }

        /// <summary>
        /// Saves the config store to the specified file name. If you supply an absolute path, the file is added or replaced at that location.
        /// </summary>
        /// <param name="location">
        /// The location of where to save the config store.</param>
        public void Save(string location)
        {
            File.WriteAllText(location, Serialize());
        }

        /// <summary>
        /// Writing into a StringBuilder makes the text UTF-16 regardless of the Encoding setting;
        /// the XML declaration is omitted, so the file written by Save carries no encoding
        /// declaration.
        /// </summary>
        internal static XmlWriter CreateXmlWriter(StringBuilder builder)
        {
            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Indent = true,
                IndentChars = "\t",
                Encoding = Encoding.UTF8,
                OmitXmlDeclaration = true
            };
            return XmlWriter.Create(builder, settings);
        }

        internal string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = CreateXmlWriter(sb))
            {
                Serialize(writer);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Post-increment: the first id after AssignIds is "p1", then "p2", and so on.
        /// </summary>
        internal string CreateNextId()
        {
            return $"p{_idInteger++}";
        }

        /// <summary>
        /// Ids are handed out across all collections from one counter in this fixed order, so
        /// changing the order renumbers every entity in the saved file.
        /// </summary>
        private void AssignIds()
        {
            _idInteger = 1;
            PublishedApis.AssignIds();
            SoftwareModules.AssignIds();
            HardwareAssets.AssignIds();
            DriverSessions.AssignIds();
            Sessions.AssignIds();
            LogicalNames.AssignIds();
        }

        internal void Serialize(XmlWriter writer)
        {
            AssignIds();
            writer.WriteStartElement("CalvarixConfigStore");
            // Declares the "dt" prefix on the root so that child elements can use datatype
            // attributes under that namespace.
            writer.WriteAttributeString("xmlns", "dt", null, "urn:schemas-microsoft-com:datatypes");
            WriteElement(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Element order here is what the schema sees on the next validated load; reordering may
        /// make saved files invalid. ProcessDefaultLocation and ActualLocation are always written
        /// empty because they belong to the process and the file path, not to the content.
        /// </summary>
        internal void WriteElement(XmlWriter writer)
        {
            writer.WriteElementString("Name", Name);
            writer.WriteElementString("Description", Description);
            writer.WriteElementString("Vendor", Vendor);
            writer.WriteElementString("Revision", Revision);
            writer.WriteElementString("SpecificationMajorVersion", SpecificationMajorVersion.ToString());
            writer.WriteElementString("SpecificationMinorVersion", SpecificationMinorVersion.ToString());
            writer.WriteElementString("MasterLocation", MasterLocation);
            writer.WriteElementString("ProcessDefaultLocation", string.Empty);
            writer.WriteElementString("ActualLocation", string.Empty);

            PublishedApis.Serialize(writer);
            SoftwareModules.Serialize(writer);
            HardwareAssets.Serialize(writer);
            DriverSessions.Serialize(writer);
            Sessions.Serialize(writer);
            LogicalNames.Serialize(writer);
        }

        /// <summary>
        /// Gets the <see cref="Session"/> based on the name specified. 
        /// </summary>
        /// <param name="name">Can be a logical name or a <see cref="Session"/> name.</param>
        /// <returns><see cref="Session"/> or <c>null</c> if none found.</returns>
        public Session GetSession(string name)
        {
            // A logical name wins over a session with the same name. A logical name that has no
            // session yields null rather than falling through to Sessions.
            return LogicalNames.ContainsKey(name) ? LogicalNames[name].Session : (!Sessions.ContainsKey(name) ? null : Sessions[name]);
        }

        /// <summary>
        /// Gets the <see cref="DriverSession"/> based on name specified.
        /// </summary>
        /// <param name="name">Can be a logical name referring to a <see cref="DriverSession"/>
        /// or the name of the <see cref="DriverSession"/></param>
        /// <returns> <see cref="DriverSession"/> </returns>
        public DriverSession GetDriverSession(string name)
        {
            // A logical name found here with no session, or whose session is not a DriverSession,
            // yields null instead of a bad cast; the checks guard the cast below.
            if (LogicalNames.ContainsKey(name))
            {
                // If a logical name references a session then the session name must exist in sessions
                if (LogicalNames[name].Session == null || !DriverSessions.ContainsKey(LogicalNames[name].Session.Name))
                {
                    return null;
                }
                return (DriverSession)LogicalNames[name].Session;
            }
            return !DriverSessions.ContainsKey(name) ? null : DriverSessions[name];
        }

        /// <summary>
        /// Installs configuration from one  <paramref name="sourceConfigFilePath"/>  to the master config store.
        /// </summary>
        /// <remarks>
        /// Entities are installed if they do not already exist in the master config store.
        /// If an entity does not exist in the master config store from the  <paramref name="sourceConfigFilePath"/> 
        /// that entity (and all of its subentities) are copied into the master store.
        /// Entities are not modified after they are installed.This method does not attempt to resolve discrepancies in the master store.
        /// </remarks>
        /// <param name="sourceConfigFilePath">A config store that contains the configuration to install into the master store.</param>
        /// <returns> CalvarixConfigStore.</returns>
        public static ConfigStore InstallConfigurationToMaster(string sourceConfigFilePath)
        {
            ConfigStore targetStore = Load(ConfigStoreLocation.Master);
            return InstallConfiguration(sourceConfigFilePath, targetStore);
        }

        /// <summary>
        /// Installs configuration from one ConfigStore to another.
        /// </summary>
        /// <remarks>
        /// Entities are installed if they do not already exist in the target configuration store.
        /// If an entity does not exist in the target config store from source configuration store,
        /// that entity (and all of its subentities) are copied into the target store.
        /// Entities are not modified after they are installed.This method does not attempt to resolve discrepancies in the target store.
        /// </remarks>
        /// <param name="sourceConfigFilePath">A config store that contains the configuration to install into the target store.</param>
        /// <param name="targetConfigFilePath">The config store to modify with the configuration in the source store.</param>
        public static ConfigStore InstallConfiguration(string sourceConfigFilePath, string targetConfigFilePath)
        {
            ConfigStore targetStore = Load(targetConfigFilePath);
            return InstallConfiguration(sourceConfigFilePath, targetStore);
        }

        public static ConfigStore InstallConfiguration(string sourceConfigFilePath, ConfigStore targetStore)
        {
            return InstallConfiguration(Load(sourceConfigFilePath), targetStore);
        }

        /// <summary>
        /// Order is required: software modules resolve published APIs already in the target,
        /// sessions resolve modules and hardware assets, and logical names resolve sessions. Each
        /// step throws InvalidOperationException when a reference is missing. Entities whose key
        /// already exists in the target are left untouched. The result is written back to the
        /// target's ActualLocation, which is empty for a store built in memory.
        /// </summary>
        public static ConfigStore InstallConfiguration(ConfigStore sourceStore, ConfigStore targetStore) 
        {
            InstallPublishedAPIs(sourceStore, targetStore);
            InstallSoftwareModules(sourceStore, targetStore);
            InstallHardwareAssets(sourceStore, targetStore);
            InstallDriverSessions(sourceStore, targetStore);
            InstallSessions(sourceStore, targetStore);
            InstallLogicalNames(sourceStore, targetStore);

            targetStore.Save(targetStore.ActualLocation);

            return targetStore;
        }

        static void InstallPublishedAPIs(ConfigStore sourceStore, ConfigStore targetStore)
        {
            foreach (PublishedApi sourcePublishedApi in sourceStore.PublishedApis)
            {
                InstallPublishedAPI(sourcePublishedApi, targetStore);
            }
        }

        static void InstallPublishedAPI(PublishedApi sourceApi, ConfigStore targetStore)
        {
            // Published APIs are keyed by name, type and both version numbers, so the same name
            // with another version is added as a separate entry.
            if (!targetStore.PublishedApis.ContainsKey(sourceApi.Name, sourceApi.Type, sourceApi.MajorVersion, sourceApi.MinorVersion)) 
            {
                PublishedApi targetPublishedApi = new PublishedApi(sourceApi.Name, sourceApi.Type, sourceApi.MajorVersion, sourceApi.MinorVersion);
                targetStore.PublishedApis.Add(targetPublishedApi);
            }
        }

        static void InstallSoftwareModules(ConfigStore sourceStore, ConfigStore targetStore)
        {
            foreach (var sourceSoftwareModule in sourceStore.SoftwareModules)
            {
                InstallSoftwareModule(sourceSoftwareModule, targetStore);
            }
        }

        /// <summary>
        /// Builds a fresh module owned by the target store rather than moving the source instance,
        /// since the source entity belongs to the source store's collections. Only the three listed
        /// module kinds can be copied; any other kind throws.
        /// </summary>
        static void InstallSoftwareModule(SoftwareModule sourceSoftwareModule, ConfigStore targetStore)
        {
            if (!targetStore.SoftwareModules.ContainsKey(sourceSoftwareModule.Name))
            {
                SoftwareModule targetSoftwareModule;
                switch (sourceSoftwareModule)
                {
                    case CalvarixNetSoftwareModule net:
                        targetSoftwareModule = new CalvarixNetSoftwareModule(net.Name, net.AssemblyQualifiedClassName, net.Prefix);
                        break;
                    case CalvarixComSoftwareModule com:
                        targetSoftwareModule = new CalvarixComSoftwareModule(com.Name, com.Prefix, com.ProgID, com.ModulePath32, com.ModulePath64);
                        break;
                    case CalvarixCSoftwareModule c:
                        targetSoftwareModule = new CalvarixCSoftwareModule(c.Name, c.Prefix, c.ModulePath32, c.ModulePath64);
                        break;
                    default:
                        throw new InvalidOperationException("Unexpected type of SoftwareModule: " + sourceSoftwareModule.GetType().Name);
                }

                targetSoftwareModule.Description = sourceSoftwareModule.Description;

                targetSoftwareModule.SupportedInstrumentModels = sourceSoftwareModule.SupportedInstrumentModels;

                foreach (var sourcePublishedApi in sourceSoftwareModule.PublishedAPIs)
                {
                    var targetPublishedApi = GetTargetPublishedApiFromSourcePublishedApi(sourcePublishedApi, targetStore);
                    targetSoftwareModule.PublishedAPIs.Add(targetPublishedApi);
                }

                CopyDataComponents(sourceSoftwareModule.DataComponents, targetStore, targetSoftwareModule.DataComponents);

                CopyPhysicalNames(sourceSoftwareModule.PhysicalNames, targetSoftwareModule.PhysicalNames);

                targetStore.SoftwareModules.Add(targetSoftwareModule);
            }
        }

        /// <summary>
        /// Recurses into nested physical names, so the whole tree is copied, with each level's
        /// ranges copied before its children.
        /// </summary>
        static void CopyPhysicalNames(PhysicalNameCollection sourcePhysicalNames, PhysicalNameCollection targetPhysicalNames)
        {
            foreach (var sourcePhysicalName in sourcePhysicalNames)
            {
                var targetPhysicalRanges = new List<Entity>();
                foreach (var sourcePhysicalRange in sourcePhysicalName.PhysicalRanges)
                {
                    var targetPhysicalRange = new PhysicalRange(sourcePhysicalRange.Name, sourcePhysicalRange.Min, sourcePhysicalRange.Max);
                    targetPhysicalRanges.Add(targetPhysicalRange);
                }

                var targetPhysicalName = new PhysicalName(sourcePhysicalName.Name, targetPhysicalRanges.ToArray())
                {
                    RCName = sourcePhysicalName.RCName
                };

                CopyPhysicalNames(sourcePhysicalName.PhysicalNames, targetPhysicalName.PhysicalNames);

                targetPhysicalNames.Add(targetPhysicalName);
            }
        }

        static PublishedApi GetTargetPublishedApiFromSourcePublishedApi(PublishedApi sourceApi, ConfigStore targetStore)
        {
            PublishedApi targetPublishedApi;

            if (!targetStore.PublishedApis.TryGetValue(sourceApi.Name, sourceApi.Type, sourceApi.MajorVersion, sourceApi.MinorVersion, out targetPublishedApi))
            {
                throw new InvalidOperationException(
                    $"Expected to find published API {sourceApi.Name} {sourceApi.MajorVersion} {sourceApi.MinorVersion} in CALVARIX config store.");
            }

            return targetPublishedApi;
        }

        /// <summary>
        /// API references are rebound to the target store's matching published API and throw if
        /// none exists. Structures recurse into their members. The common properties are set after
        /// construction so that each subtype keeps its own constructor.
        /// </summary>
        static void CopyDataComponents(DataComponentCollection sourceDataComponents, ConfigStore targetStore, DataComponentCollection targetDataComponents)
        {
            foreach (var sourceDataComponent in sourceDataComponents)
            {
                DataComponent targetDataComponent;

                switch (sourceDataComponent)
                {
                    case CalvarixApiReference sourceApiReference:
                        PublishedApi targetPublishedApi = GetTargetPublishedApiFromSourcePublishedApi(sourceApiReference.PublishedApi, targetStore);
                        targetDataComponent = new CalvarixApiReference(sourceApiReference.Name, sourceApiReference.Value, targetPublishedApi);
                        break;
                    case CalvarixBoolean sourceBoolean:
                        targetDataComponent = new CalvarixBoolean(sourceBoolean.Name, sourceBoolean.Value);
                        break;
                    case CalvarixInteger sourceInteger:
                        targetDataComponent = new CalvarixInteger(sourceInteger.Name, sourceInteger.Value, sourceInteger.Units);
                        break;
                    case CalvarixReal sourceReal:
                        targetDataComponent = new CalvarixReal(sourceReal.Name, sourceReal.Value, sourceReal.Units);
                        break;
                    case CalvarixString sourceString:
                        targetDataComponent = new CalvarixString(sourceString.Name, sourceString.Value);
                        break;
                    case CalvarixStructure sourceStructure:
                        var targetStructure = new CalvarixStructure(sourceStructure.Name);
                        targetDataComponent = targetStructure;
                        CopyDataComponents(sourceStructure.DataComponents, targetStore, targetStructure.DataComponents);
                        break;

                    default:
                        throw new InvalidOperationException("Unexpected type of data component: " + sourceDataComponent.Type);
                }
                targetDataComponent.Description = sourceDataComponent.Description;
                targetDataComponent.HelpContextId = sourceDataComponent.HelpContextId;
                targetDataComponent.HelpFilePath = sourceDataComponent.HelpFilePath;
                targetDataComponent.SoftwareModuleKey = sourceDataComponent.SoftwareModuleKey;
                targetDataComponent.ReadOnly = sourceDataComponent.ReadOnly;
                // Set before the component is added, while it has no parent collection, so the
                // hardware-asset rule in UsedInSession is not enforced at this point;
                // DataComponentCollection.OnInsert enforces it when the component is added.
                targetDataComponent.UsedInSession = sourceDataComponent.UsedInSession;

                // A session already holds a clone of its module's required component; the
                // source's copy replaces it.
                _ = targetDataComponents.Remove(targetDataComponent.Name);
                targetDataComponents.Add(targetDataComponent);
            }
        }

        static void InstallHardwareAssets(ConfigStore sourceStore, ConfigStore targetStore)
        {
            foreach (var sourceHardwareAsset in sourceStore.HardwareAssets)
            {
                InstallHardwareAsset(sourceHardwareAsset, targetStore);
            }
        }

        static void InstallHardwareAsset(HardwareAsset sourceHardwareAsset, ConfigStore targetStore)
        {
            if (!targetStore.HardwareAssets.ContainsKey(sourceHardwareAsset.Name))
            {
                HardwareAsset targetHardwareAsset = new HardwareAsset(sourceHardwareAsset.Name, sourceHardwareAsset.IOResourceDescriptor)
                {
                    Description = sourceHardwareAsset.Description,
                };

                CopyDataComponents(sourceHardwareAsset.DataComponents, targetStore, targetHardwareAsset.DataComponents);

                targetStore.HardwareAssets.Add(targetHardwareAsset);
            }
        }

        static void InstallDriverSessions(ConfigStore sourceStore, ConfigStore targetStore)
        {
            foreach (var sourceDriverSession in sourceStore.DriverSessions)
            {
                InstallDriverSession(sourceDriverSession, targetStore);
            }
        }

        static void InstallDriverSession(DriverSession driverSession, ConfigStore targetStore)
        {
            if (!targetStore.DriverSessions.ContainsKey(driverSession.Name))
            {
                // The lambda uses driverSession.Name and ignores sessionName; the two hold the
                // same value here.
                var copiedSession = CreateSessionFromSourceSession(driverSession, targetStore,
                    (sessionName, childEntities) => new DriverSession(driverSession.Name, childEntities));

                DriverSession targetDriverSession = copiedSession as DriverSession;
                targetDriverSession.Description = driverSession.Description;
                targetDriverSession.Cache = driverSession.Cache;
                targetDriverSession.DriverSetup = driverSession.DriverSetup;
                targetDriverSession.InterchangeCheck = driverSession.InterchangeCheck;
                targetDriverSession.QueryInstrStatus = driverSession.QueryInstrStatus;
                targetDriverSession.RangeCheck = driverSession.RangeCheck;
                targetDriverSession.RecordCoercions = driverSession.RecordCoercions;
                targetDriverSession.Simulate = driverSession.Simulate;

                targetStore.DriverSessions.Add(targetDriverSession);
            }
        }

        private delegate Session SessionCreatorFunc(string sessionName, Entity[] childEntities);

        /// <summary>
        /// Creates a <see cref="Session"/> or derived <see cref="Session"/> from a source <see cref="Session"/> such that the new
        /// <see cref="Session"/> is related to the supplied <see cref="ConfigStore"/>.
        /// </summary>
        /// <remarks>
        /// This may sound a little arcane.  It is used by the <see cref="InstallConfigurationToMaster"/> method and should not be used for general purposes. It exists mostly to allow
        /// the same algorithm to be used for Session and DriverSession, which have different constructors.
        /// </remarks>
        /// <param name="sourceSession">The source session from which to create the new session</param>
        /// <param name="targetStore">The store to which this new session will belong</param>
        /// <param name="sessionCreator">A function that creates the new Session</param>
        /// <returns><see cref="Session"/></returns>
        private static Session CreateSessionFromSourceSession(Session sourceSession, ConfigStore targetStore, SessionCreatorFunc sessionCreator)
        {
            // Module and hardware asset are looked up by name in the target store, which the
            // earlier install steps have already filled; a missing one throws rather than linking
            // to the source's instance.
            List<Entity> childEntities = new List<Entity> ();
            if (sourceSession.SoftwareModule != null)
            {
                SoftwareModule softwareModule;
                if (!targetStore.SoftwareModules.TryGetValue(sourceSession.SoftwareModule.Name, out softwareModule))
                {
                    throw new InvalidOperationException("Expected to find SoftwareModule " + sourceSession.SoftwareModule.Name + " in CALVARIX config store");
                }
                childEntities.Add(softwareModule);
            }
            if (sourceSession.HardwareAsset != null)
            {
                HardwareAsset hardwareAsset;
                if (!targetStore.HardwareAssets.TryGetValue(sourceSession.HardwareAsset.Name, out hardwareAsset))
                {
                    throw new InvalidOperationException("Expected to find HardwareAsset " + sourceSession.HardwareAsset.Name + " in CALVARIX config store");
                }
                childEntities.Add(hardwareAsset);
            }

            Session targetSession = sessionCreator(sourceSession.Name, childEntities.ToArray());
            CopyDataComponents(sourceSession.DataComponents, targetStore, targetSession.DataComponents);

            foreach (var sourceVirtualName in sourceSession.VirtualNames)
            {
                var targetVirtualRanges = new List<VirtualRange>();
                foreach (var sourceVirtualRange in sourceVirtualName.VirtualRanges)
                {
                    VirtualRange targetVirtualRange = new VirtualRange(sourceVirtualRange.Name, sourceVirtualRange.Min, sourceVirtualRange.Max,
                        startingPhysicalIndex: sourceVirtualRange.StartingPhysicalIndex);
                    targetVirtualRanges.Add(targetVirtualRange);
                }
                VirtualName targetVirtualName = new VirtualName(sourceVirtualName.Name, sourceVirtualName.MapTo, targetVirtualRanges.ToArray());
                targetSession.VirtualNames.Add(targetVirtualName);
            }

            return targetSession;
        }

        static void InstallSessions(ConfigStore sourceStore, ConfigStore targetStore)
        {
            foreach (var sourceSession in sourceStore.Sessions)
            {
                InstallSession(sourceSession, targetStore);
            }
        }

        static void InstallSession(Session sourceSession, ConfigStore targetStore)
        {
            if (!targetStore.Sessions.ContainsKey(sourceSession.Name))
            {
                var targetSession = CreateSessionFromSourceSession(sourceSession, targetStore,
                    (sessionName, childEntities) => new Session(sourceSession.Name, childEntities));
                targetSession.Description = sourceSession.Description;

                targetStore.Sessions.Add(targetSession);
            }
        }

        static void InstallLogicalNames(ConfigStore sourceStore, ConfigStore targetStore)
        {
            foreach (var sourceLogicalName in sourceStore.LogicalNames)
            {
                InstallLogicalName(sourceLogicalName, targetStore);
            }
        }

        static void InstallLogicalName(LogicalName sourceLogicalName, ConfigStore targetStore)
        {
            if (!targetStore.LogicalNames.ContainsKey(sourceLogicalName.Name))
            {
                var targetLogicalName = new LogicalName(sourceLogicalName.Name)
                {
                    Description = sourceLogicalName.Description
                };

                if (sourceLogicalName.Session != null)
                {
                    Session targetSession;
                    DriverSession driverSession;
                    // Plain sessions are searched before driver sessions, so when both have the
                    // same name the plain session is linked.
                    if (targetStore.Sessions.TryGetValue(sourceLogicalName.Session.Name, out targetSession))
                    {
                        targetLogicalName.Session = targetSession;
                    }
                    else if (targetStore.DriverSessions.TryGetValue(sourceLogicalName.Session.Name, out driverSession))
                    {
                        targetLogicalName.Session = driverSession;
                    }
                    else
                    {
                        throw new InvalidOperationException("Expected to find session " + sourceLogicalName.Session.Name + " in CALVARIX config store");
                    }
                }

                targetStore.LogicalNames.Add(targetLogicalName);
            }
        }

#pragma warning disable 1591
        /// <summary>
        /// Fixed under the machine-wide common application data folder; it is not taken from the
        /// registry or from the environment.
        /// </summary>
        public static string SchemaLocation
        {
            get
            {
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "CALVARIX Foundation\\CALVARIX\\CalvarixConfigurationStore_1-6.xsd"
                );
            }
        }
        /// <summary>
        /// Static initializers run in textual order, so SchemaSet must stay declared above
        /// XmlReaderSettingsWithValidation, which reads it.
        /// </summary>
        private static XmlSchemaSet SchemaSet { get; } = CreateSchemaSet();

        /// <summary>
        /// CloseInput makes disposing the XmlReader also close the StringReader it wraps.
        /// </summary>
        private static XmlReaderSettings XmlReaderSettingsWithValidation { get; } = new XmlReaderSettings
        {
            Schemas = SchemaSet,
            IgnoreComments = true,
            IgnoreProcessingInstructions = true,
            IgnoreWhitespace = true,
            CloseInput = true,
            ValidationType = ValidationType.Schema,
        };

        private static XmlReaderSettings XmlReaderSettingsNoValidation { get; } = new XmlReaderSettings
        {
            IgnoreComments = true,
            IgnoreProcessingInstructions = true,
            IgnoreWhitespace = true,
            CloseInput = true,
            ValidationType = ValidationType.None,
        };
#pragma warning restore 1591
    }
}
