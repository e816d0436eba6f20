/*
 * Holds data components keyed by name, builds the right component type from each XML element name
 * while loading, assigns ids to every component including those nested in structures, and checks
 * each insert. The insert check rejects session-usable components under a hardware asset. Once the
 * collection is attached to a config store, it also requires each API reference, at any depth of
 * nested structures, to point at the very published API object the store holds.
 */
using System.Collections.Generic;
using System.Xml;

namespace Calvarix.ConfigServer
{
    /// <summary>
    /// Collection of data components owned by an entity or by an CalvarixStructure; the parent
    /// decides whether the hardware-asset rule in OnInsert applies.
    /// </summary>
    public class DataComponentCollection : EntityCollection<DataComponent>
    {
        internal DataComponentCollection(Entity parent) : base(parent)
        {
        }

        internal override string XmlElementName
        {
            get { return "DataComponents"; }
        }

        /// <summary>
        /// Unknown element names return null, which makes the collection's Deserialize throw an
        /// unexpected-element error.
        /// </summary>
        protected override DataComponent CreateItem(XmlReader reader)
        {
            switch (reader.Name)
            {
                case "CalvarixStructure":
                    return new CalvarixStructure();
                case "CalvarixInteger":
                    return new CalvarixInteger();
                case "CalvarixString":
                    return new CalvarixString();
                case "CalvarixReal":
                    return new CalvarixReal();
                case "CalvarixBoolean":
                    return new CalvarixBoolean();
                case "CalvarixAPIReference":
                    return new CalvarixApiReference();
                default:
                    return null;
            }
        }

        internal override void AssignIds()
        {
            foreach (DataComponent child in InnerDictionary.Values)
            {
                // Ids come from the config store's counter, so this needs a collection attached to
                // a store.
                child.AssignId();

                // Recurse for an CalvarixStructure
                CalvarixStructure calvarixStructure = child as CalvarixStructure;
                if (calvarixStructure != null)
                {
                    calvarixStructure.DataComponents.AssignIds();
                }
            }
        }

        protected override void OnInsert(string key, DataComponent value)
        {
            if (Parent is HardwareAsset && value.UsedInSession != SessionUsage.None)
            {
                throw ErrorService.HardwareAssetDataComponentUsedInSessionMustBeNone();
            }

            // A detached collection has no store to check against. For example, a structure built
            // with an API reference child skips the check here, and the child is checked when the
            // structure itself is added to a collection attached to a store.
            if (ConfigStore != null)
            {
                ValidateApiReferences(ConfigStore, new DataComponent[] { value });
            }
        }

        internal static void ValidateApiReferences(ConfigStore configStore, IEnumerable<DataComponent> dataComponents)
        {
            foreach (DataComponent dc in dataComponents)
            {
                CalvarixApiReference calvarixApiReference = dc as CalvarixApiReference;
                if (calvarixApiReference != null)
                {
                    PublishedApi publishedApi;
                    // Lookup is by name, type, major and minor version. A miss means the API was
                    // never added to the store; a hit on a different object means the reference
                    // points at a look-alike copy rather than the stored API.
                    if (!configStore.PublishedApis.TryGetValue(calvarixApiReference.PublishedApi.Name, calvarixApiReference.PublishedApi.Type, calvarixApiReference.PublishedApi.MajorVersion, calvarixApiReference.PublishedApi.MinorVersion, out publishedApi))
                    {
                        throw ErrorService.EntityNotInConfigStore(calvarixApiReference.PublishedApi, calvarixApiReference);
                    }
                    else if (calvarixApiReference.PublishedApi != publishedApi)
                    {
                        throw ErrorService.EntityAlreadyInConfigStore(calvarixApiReference.PublishedApi, calvarixApiReference);
                    }
                }
                else
                {
                    CalvarixStructure calvarixStructure = dc as CalvarixStructure;
                    if (calvarixStructure != null)
                    {
                        // Recurse
                        ValidateApiReferences(configStore, calvarixStructure.DataComponents);
                    }
                }
            }
        }
    }
}
