/*
 * Keeps the config store's master set of sessions, driver sessions included, and keeps the store's
 * DriverSessions set in step with it. Before a session is added, its software module and hardware
 * asset must be the same instances the store holds under those names. After a session is added or
 * removed, a driver session is mirrored into or out of DriverSessions. Removal is refused while a
 * logical name points at the session. Id assignment and serialization here skip every session
 * whose name is in DriverSessions.
 */
namespace Calvarix.ConfigServer
{
    using System.Xml;

    /// <summary>
    /// A set of sessions.
    /// </summary>
    public sealed class SessionCollection : EntityCollection<Session>
    {
        internal SessionCollection(ConfigStore configStore)
            : base(configStore)
        {
        }

        internal override string XmlElementName => "Sessions";

        /// <inheritdoc/>
        protected override Session CreateItem(XmlReader reader)
        {
            // The element name picks the instance type, so XML for a driver session yields a
            // DriverSession rather than a plain Session; any other element yields null.
            switch (reader.Name)
            {
                case "CalvarixSession":
                    return new Session();
                case "CalvarixDriverSession":
                    return new DriverSession();
                default:
                    return null;
            }
        }

        /// <inheritdoc />
        protected override void OnInsert(string key, Session value)
        {
            // A name lookup alone is not enough. A different object with the same name throws
            // EntityAlreadyInConfigStore, so the session must reference the store's own instance.
            if (value.SoftwareModule != null)
            {
                if (!ConfigStore.SoftwareModules.TryGetValue(
                    value.SoftwareModule.Name,
                    out var configStoreSoftwareModule))
                {
                    throw ErrorService.EntityNotInConfigStore(value.SoftwareModule, value);
                }
                else if (value.SoftwareModule != configStoreSoftwareModule)
                {
                    throw ErrorService.EntityAlreadyInConfigStore(value.SoftwareModule, value);
                }
            }

            // The hardware asset gets the same two-step check as the software module: it must be
            // found by name, and it must be the same object.
            if (value.HardwareAsset != null)
            {
                if (!ConfigStore.HardwareAssets.TryGetValue(
                    value.HardwareAsset.Name,
                    out var configStoreHardwareAsset))
                {
                    throw ErrorService.EntityNotInConfigStore(value.HardwareAsset, value);
                }
                else if (value.HardwareAsset != configStoreHardwareAsset)
                {
                    throw ErrorService.EntityAlreadyInConfigStore(value.HardwareAsset, value);
                }
            }
        }

        /// <inheritdoc />
        protected override void OnInsertComplete(string key, Session value)
        {
            if (value is DriverSession driverSession)
            {
                // DriverSessions is looked up with the same key, so this check avoids adding a
                // second entry when it already holds one.
                if (!ConfigStore.DriverSessions.ContainsKey(key))
                {
                    ConfigStore.DriverSessions.Add(driverSession);
                }
            }
        }

        /// <inheritdoc />
        protected override void OnRemove(string key, Session value)
        {
            // The comparison is by reference, so only a logical name holding this exact session
            // object blocks removal.
            foreach (var logicalName in ConfigStore.LogicalNames)
            {
                if (logicalName.Session == value)
                {
                    throw ErrorService.CannotDeleteReferencedEntity(value);
                }
            }

            base.OnRemove(key, value);
        }

        /// <inheritdoc />
        protected override void OnRemoveComplete(string key, Session value)
        {
            // Removal from DriverSessions comes only after the session has left this collection,
            // and only if it is still listed there.
            if (value is DriverSession)
            {
                if (ConfigStore.DriverSessions.ContainsKey(key))
                {
                    ConfigStore.DriverSessions.Remove(key);
                }
            }
        }

        internal override void AssignIds()
        {
            foreach (var session in InnerDictionary.Values)
            {
                // Driver sessions are skipped here, so a session present in both sets gets no id
                // from this pass.
                if (!ConfigStore.DriverSessions.ContainsKey(session.Name))
                {
                    session.AssignId();
                    session.DataComponents.AssignIds();
                    session.VirtualNames.AssignIds();
                }
            }
        }

        /// <summary>
        /// This replaces the base serialization so that sessions whose names are in DriverSessions
        /// are left out of the Sessions element, which is written even when empty.
        /// </summary>
        internal override void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(XmlElementName);
            foreach (var session in InnerDictionary.Values)
            {
                if (!ConfigStore.DriverSessions.ContainsKey(session.Name))
                {
                    session.Serialize(writer);
                }
            }

            writer.WriteEndElement();
        }
    }
}
