namespace Calvarix.ConfigServer
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml;

    /// <summary>
    /// A logical name that refers to a session.
    /// </summary>
    public sealed class LogicalName : Entity
    {
        /// <summary>
        /// The backing field lets deserialization assign the session without the store membership
        /// check in the setter.
        /// </summary>
        private Session _session;

        /// <summary>
        /// Gets or sets a description of the logical name.
        /// </summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Creates a new instance of the <see cref="LogicalName"/> class.
        /// </summary>
        /// <param name="name">The name of the logical name.</param>
        /// <param name="session">The session associated with the logical name.</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="name"/> is empty or contains invalid characters.
        /// </exception>
        public LogicalName(string name, Session session = null) : base(name, false)
        {
            this.Session = session;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="LogicalName"/> class. This constructor is
        /// called by the serializer.
        /// </summary>
        internal LogicalName()
        {
        }

        internal override string XmlElementName => "CalvarixLogicalName";

        internal override IEntityCollection GetMasterCollection(ConfigStore configStore)
        {
            return configStore.LogicalNames;
        }

        /// <summary>
        /// Gets or sets the session associated with the logical name.
        /// </summary>
        public Session Session
        {
            get
            {
                return _session;
            }

            set
            {
                // The check is skipped while the logical name is detached from a store. Insertion
                // repeats it in LogicalNameCollection.OnInsert.
                if ((value != null) && (ConfigStore != null))
                {
                    // Sessions are matched by name first, and then by reference, so a different
                    // instance with the same name is rejected too.
                    if (!ConfigStore.Sessions.TryGetValue(value.Name, out var configStoreSession))
                    {
                        throw ErrorService.EntityNotInConfigStore(value, this);
                    }
                    else if (value != configStoreSession)
                    {
                        throw ErrorService.EntityAlreadyInConfigStore(value, this);
                    }
                }

                _session = value;
            }
        }

        /// <inheritdoc />
        protected override void WriteElement(XmlWriter writer)
        {
            base.WriteElement(writer);
            writer.WriteElementString("Description", Description);
            // Only a reference to the session is written. The session itself is serialized in the
            // store's session collection.
            Session?.SerializeReference(writer);
        }

        /// <inheritdoc />
        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            switch (reader.Name)
            {
                case "Description":
                    Description = reader.ReadElementContentAsString();
                    break;
                // Writing the field directly avoids the setter's store check, which could fail
                // while the store is still being read.
                case "CalvarixSession":
                    _session = (Session)new Session()
                        .Deserialize(reader, configStore);
                    break;
                // A driver session is read through its own element name and type, so the reference
                // resolves to the DriverSession subtype.
                case "CalvarixDriverSession":
                    _session = (DriverSession)new DriverSession()
                        .Deserialize(reader, configStore);
                    break;
                default:
                    return base.ReadElement(reader, configStore);
            }

            return true;
        }
    }

    /// <summary>
    /// A set of logical names.
    /// </summary>
    public sealed class LogicalNameCollection : EntityCollection<LogicalName>
    {
        internal LogicalNameCollection(ConfigStore configStore)
            : base(configStore)
        {
        }

        internal override string XmlElementName => "LogicalNames";

        /// <inheritdoc/>
        protected override LogicalName CreateItem(XmlReader reader)
        {
            if (reader.Name == "CalvarixLogicalName")
            {
                return new LogicalName();
            }
            else
            {
                return null;
            }
        }

        /// <inheritdoc />
        protected override void OnInsert(string key, LogicalName value)
        {
            // This repeats the setter's check at insertion time, because a logical name built
            // outside a store skipped it.
            if (value.Session != null)
            {
                if (!ConfigStore.Sessions.TryGetValue(value.Session.Name, out var configStoreSession))
                {
                    throw ErrorService.EntityNotInConfigStore(value.Session, value);
                }
                else if (value.Session != configStoreSession)
                {
                    throw ErrorService.EntityAlreadyInConfigStore(value.Session, value);
                }
            }
        }
    }
}
