namespace Calvarix.ConfigServer
{
    using System;
    using System.Xml;

    /// <summary>
    /// Describes a published API.
    /// </summary>
    public sealed class PublishedApi : Entity
    {
        /// <summary>
        /// Returns a value that indicates if a string is a valid <see cref="CalvarixPublishedApiType"/> name.
        /// </summary>
        /// <param name="type">The <see cref="CalvarixPublishedApiType"/> for <paramref name="typeName"/>.</param>
        /// <param name="typeName">
        /// The type of a <see cref="PublishedApi"/>. This does not need to be one of the known constants, such as
        /// <see cref="CalvarixPublishedApiTypeNames.CalvarixNet"/>.
        /// </param>
        /// <returns>
        /// True if <paramref name="typeName"/> is a valid <see cref="CalvarixPublishedApiType"/> name; otherwise, false.
        /// </returns>
        public static bool TryParseType(string typeName, out CalvarixPublishedApiType type)
        {
            // The out value has to be set even when parsing fails. In that case it is left at
            // CalvarixNet, so the return value must be checked.
            type = CalvarixPublishedApiType.CalvarixNet;
            try
            {
                type = ParseType(typeName);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Converts a string to an <see cref="CalvarixPublishedApiType"/>.
        /// </summary>
        /// <param name="typeName">
        /// The type of a <see cref="PublishedApi"/>. This does not need to be one of the known constants, such as
        /// <see cref="CalvarixPublishedApiTypeNames.CalvarixNet"/>.
        /// </param>
        /// <returns>The <see cref="CalvarixPublishedApiType"/> for <paramref name="typeName"/>.</returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="typeName"/> does not correspond to one of the CALVARIX-defined <see cref="CalvarixPublishedApiType"/>
        /// values.
        /// </exception>
        public static CalvarixPublishedApiType ParseType(string typeName)
        {
            // Comparison uses string equality, so it is case-sensitive and exact. A null typeName
            // falls through to the exception.
            if (typeName == CalvarixPublishedApiTypeNames.CalvarixNet)
            {
                return CalvarixPublishedApiType.CalvarixNet;
            }
            else if (typeName == CalvarixPublishedApiTypeNames.CalvarixCom)
            {
                return CalvarixPublishedApiType.CalvarixCom;
            }
            else if (typeName == CalvarixPublishedApiTypeNames.CalvarixC)
            {
                return CalvarixPublishedApiType.CalvarixC;
            }
            else
            {
                throw new ArgumentException(
                    $"Published API type {typeName} does not correspond to one of the " +
                    $"CALVARIX-defined published API types.");
            }
        }

        /// <summary>
        /// Converts an <see cref="CalvarixPublishedApiType"/> to a string.
        /// </summary>
        /// <param name="type">The <see cref="CalvarixPublishedApiType"/> to convert to a string.</param>
        /// <returns>The string that corresponds to an <see cref="CalvarixPublishedApiType"/>, such as "CALVARIX-COM".</returns>
        /// <exception cref="InvalidOperationException">
        /// <paramref name="type"/> is not a valid <see cref="CalvarixPublishedApiType"/> value.
        /// </exception>
        public static string TypeToString(CalvarixPublishedApiType type)
        {
            // These literals must match the strings ParseType compares against, so that the two
            // conversions round-trip.
            switch (type)
            {
                case CalvarixPublishedApiType.CalvarixCom:
                    return "CALVARIX-COM";
                case CalvarixPublishedApiType.CalvarixNet:
                    return "CALVARIX.NET";
                case CalvarixPublishedApiType.CalvarixC:
                    return "CALVARIX-C";
                default:
                    throw new InvalidOperationException(
                        $"Invalid {nameof(CalvarixPublishedApiType)}: {type}");
            }
        }

        /// <summary>
        /// Returns a value that indicates if a string is a valid <see cref="CalvarixPublishedApiName"/> name.
        /// </summary>
        /// <param name="calvarixName">The <see cref="CalvarixPublishedApiName"/> for <paramref name="name"/>.</param>
        /// <param name="name">
        /// The name of a <see cref="PublishedApi"/>. This does not need to be one of the known constants, such as
        /// <see cref="CalvarixPublishedApiNames.CalvarixDriver"/>.
        /// </param>
        /// <returns>
        /// True if <paramref name="name"/> is a valid <see cref="CalvarixPublishedApiName"/> name; otherwise, false.
        /// </returns>
        public static bool TryParseName(string name, out CalvarixPublishedApiName calvarixName)
        {
            // When parsing fails, the out value is left at CalvarixDriver, so the return value must
            // be checked.
            calvarixName = CalvarixPublishedApiName.CalvarixDriver;
            try
            {
                calvarixName = ParseName(name);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Converts a string to an <see cref="CalvarixPublishedApiName"/>.
        /// </summary>
        /// <param name="name">
        /// The name of a <see cref="PublishedApi"/>. This does not need to be one of the known constants, such as
        /// <see cref="CalvarixPublishedApiNames.CalvarixDriver"/>.
        /// </param>
        /// <returns>The <see cref="CalvarixPublishedApiName"/> for <paramref name="name"/>.</returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="name"/> does not correspond to one of the CALVARIX-defined <see cref="CalvarixPublishedApiName"/>
        /// values.
        /// </exception>
        public static CalvarixPublishedApiName ParseName(string name)
        {
            // These names must match the enum member names, because the enum constructor uses
            // name.ToString() for the stored name.
            if (name == CalvarixPublishedApiNames.CalvarixDriver)
            {
                return CalvarixPublishedApiName.CalvarixDriver;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixDmm)
            {
                return CalvarixPublishedApiName.CalvarixDmm;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixScope)
            {
                return CalvarixPublishedApiName.CalvarixScope;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixFgen)
            {
                return CalvarixPublishedApiName.CalvarixFgen;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixDCPwr)
            {
                return CalvarixPublishedApiName.CalvarixDCPwr;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixACPwr)
            {
                return CalvarixPublishedApiName.CalvarixACPwr;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixSwtch)
            {
                return CalvarixPublishedApiName.CalvarixSwtch;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixPwrMeter)
            {
                return CalvarixPublishedApiName.CalvarixPwrMeter;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixSpecAn)
            {
                return CalvarixPublishedApiName.CalvarixSpecAn;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixRFSigGen)
            {
                return CalvarixPublishedApiName.CalvarixRFSigGen;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixCounter)
            {
                return CalvarixPublishedApiName.CalvarixCounter;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixDownConverter)
            {
                return CalvarixPublishedApiName.CalvarixDownConverter;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixUpconverter)
            {
                return CalvarixPublishedApiName.CalvarixUpconverter;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixDigitizer)
            {
                return CalvarixPublishedApiName.CalvarixDigitizer;
            }
            else if (name == CalvarixPublishedApiNames.CalvarixLxiSync)
            {
                return CalvarixPublishedApiName.CalvarixLxiSync;
            }
            else
            {
                throw new ArgumentException(
                    $"Published API name {name} does not correspond to one of the " +
                    $"CALVARIX-defined published API names.");
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PublishedApi"/> class.
        /// </summary>
        /// <param name="name">The name of the published API.</param>
        /// <param name="type">The type of the published API.</param>
        /// <param name="majorVersion">The major version of the published API.</param>
        /// <param name="minorVersion">The minor version of the published API.</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="name"/> is empty.</exception>
        public PublishedApi(CalvarixPublishedApiName name, CalvarixPublishedApiType type, int majorVersion, int minorVersion)
            : this(name.ToString(), TypeToString(type), majorVersion, minorVersion)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PublishedApi"/> class.
        /// </summary>
        /// <param name="name">
        /// The name of the published API. This does not need to be one of the known constants, such as
        /// <see cref="CalvarixPublishedApiNames.CalvarixDriver"/>.
        /// </param>
        /// <param name="type">
        /// The type of the published API. This does not need to be one of the known constants, such as
        /// <see cref="CalvarixPublishedApiTypeNames.CalvarixNet"/>.
        /// </param>
        /// <param name="majorVersion">The major version of the published API.</param>
        /// <param name="minorVersion">The minor version of the published API.</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="name"/> is empty or contains invalid characters.
        /// </exception>
        public PublishedApi(string name, string type, int majorVersion, int minorVersion)
            : base(name, false)
        {
            // The type string is not validated here, so a PublishedApi may carry a type that
            // ParseType rejects.
            Type = type;
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PublishedApi"/> class. This constructor is called by
        /// the serializer.
        /// </summary>
        internal PublishedApi()
        {
        }

        internal override string XmlElementName => "CalvarixPublishedAPI";

        internal override IEntityCollection GetMasterCollection(ConfigStore configStore)
        {
            return configStore.PublishedApis;
        }

        /// <summary>
        /// Gets the major version of the published API.
        /// </summary>
        public int MajorVersion { get; private set; }

        /// <summary>
        /// Gets the minor version of the published API.
        /// </summary>
        public int MinorVersion { get; private set; }

        /// <summary>
        /// Gets the type of the published API, such as "CALVARIX.NET" or "CALVARIX-COM".
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// The key combines all four identifying parts, so two entries with the same name but a
        /// different type or version can coexist.
        /// </summary>
        internal override string Key => CreateKey(Name, Type, MajorVersion, MinorVersion);

        internal static string CreateKey(
            CalvarixPublishedApiName name,
            CalvarixPublishedApiType type,
            int majorVersion,
            int minorVersion)
        {
            return CreateKey(name.ToString(), TypeToString(type), majorVersion, minorVersion);
        }

        internal static string CreateKey(string name, string type, int majorVersion, int minorVersion)
        {
            // The parts are joined with '|'. For example, ("CalvarixDmm", "CALVARIX-C", 2, 1) gives
            // "CalvarixDmm|CALVARIX-C|2|1".
            return $"{name}|{type}|{majorVersion}|{minorVersion}";
        }

        /// <inheritdoc />
        protected override void WriteElement(XmlWriter writer)
        {
            base.WriteElement(writer);
            writer.WriteElementString("MajorVersion", MajorVersion.ToString());
            writer.WriteElementString("MinorVersion", MinorVersion.ToString());
            writer.WriteElementString("Type", Type);
        }

        /// <inheritdoc />
        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            switch (reader.Name)
            {
                case "MajorVersion":
                    // Versions are read as integers, so non-numeric content makes
                    // ReadElementContentAsInt throw.
                    MajorVersion = reader.ReadElementContentAsInt();
                    break;
                case "MinorVersion":
                    MinorVersion = reader.ReadElementContentAsInt();
                    break;
                case "Type":
                    Type = reader.ReadElementContentAsString();
                    break;
                default:
                    return base.ReadElement(reader, configStore);
            }

            return true;
        }
    }
}
