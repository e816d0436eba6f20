/*
 * The config store's top-level set of driver sessions, keyed by name. Inserting checks that a
 * session's software module and hardware asset are the same objects the store holds, then mirrors
 * the session into the store's general Sessions collection. Removing is refused while any logical
 * name uses the session, and afterwards the mirror entry is dropped. The base Add and RemoveCore
 * restore the dictionary when a completion hook throws, so a failed mirror update leaves this
 * collection unchanged.
 */
using System.Xml;

namespace Calvarix.ConfigServer
{
    public sealed class DriverSessionCollection : EntityCollection<DriverSession>
    {
        internal DriverSessionCollection(ConfigStore configStore) : base (configStore)
        {
        }

        internal override string XmlElementName
        {
            get { return "DriverSessions"; }
        }

        protected override DriverSession CreateItem(XmlReader reader)
        {
            // Any other element name yields null, and the collection loader then throws.
            if (reader.Name != "CalvarixDriverSession")
            {
                return null;
            }

            return new DriverSession();
        }

        protected override void OnInsert(string key, DriverSession value)
        {
            // SoftwareModule is ref'd, but not owned, so make sure it is
            // the one already held by the config store
            if (value.SoftwareModule != null)
            {
                SoftwareModule softwareModule;
                // Lookup is by name only; the comparison after it catches a different object
                // stored under the same name.
                if (!ConfigStore.SoftwareModules.TryGetValue(value.SoftwareModule.Name, out softwareModule))
                {
                    throw ErrorService.EntityNotInConfigStore(value.SoftwareModule, value);
                }
                else if (value.SoftwareModule != softwareModule)
                {
                    throw ErrorService.EntityAlreadyInConfigStore(value.SoftwareModule, value);
                }
            }

            // Likewise for HardwareAsset
            if (value.HardwareAsset != null)
            {
                HardwareAsset hardwareAsset;
                if (!ConfigStore.HardwareAssets.TryGetValue(value.HardwareAsset.Name, out hardwareAsset))
                {
                    throw ErrorService.EntityNotInConfigStore(value.HardwareAsset, value);
                }
                else if (value.HardwareAsset != hardwareAsset)
                {
                    throw ErrorService.EntityAlreadyInConfigStore(value.HardwareAsset, value);
                }
            }
        }

        protected override void OnInsertComplete(string key, DriverSession value)
        {
            // Skipped when Sessions already holds the key, so the same session is not mirrored
            // twice.
            if (!ConfigStore.Sessions.ContainsKey(key))
            {
                ConfigStore.Sessions.Add(value);
            }
        }

        protected override void OnRemove(string key, DriverSession value)
        {
            // Make sure that its not referenced anywhere
            foreach (LogicalName logicalName in ConfigStore.LogicalNames)
            {
                if (logicalName.Session == value)
                {
                    throw ErrorService.CannotDeleteReferencedEntity(value);
                }
            }

            base.OnRemove(key, value);
        }

        protected override void OnRemoveComplete(string key, DriverSession value)
        {
            if (ConfigStore.Sessions.ContainsKey(key))
            {
                ConfigStore.Sessions.Remove(key);
            }
        }

        internal override void AssignIds()
        {
            // Ids go to each session and to its data components and virtual names, so each of them
            // can be written with its own id.
            foreach (DriverSession entity in InnerDictionary.Values)
            {
                entity.AssignId();
                entity.DataComponents.AssignIds();
                entity.VirtualNames.AssignIds();
            }
        }

        /// <summary>
        /// Always writes full definitions, without consulting ShouldSerializeReferences as the base
        /// Serialize does.
        /// </summary>
        internal override void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(XmlElementName);
            foreach (DriverSession entity in InnerDictionary.Values)
            {
                entity.Serialize(writer);
            }
            writer.WriteEndElement();
        }
    }
}
