/*
 * Keeps the config store's master set of software modules. Before a module is added, each
 * published API it lists must be the store's own instance under the same name, type and version,
 * and its data components' API references are validated. After a module is added or removed, each
 * store session whose SoftwareModuleName matches is linked to it or unlinked. Ids go to each
 * module, then its data components, then its physical names.
 */
namespace Calvarix.ConfigServer
{
    using System.Xml;

    /// <summary>
    /// A set of software modules.
    /// </summary>
    public sealed class SoftwareModuleCollection : EntityCollection<SoftwareModule>
    {
        internal SoftwareModuleCollection(ConfigStore configStore)
            : base(configStore)
        {
        }

        internal override string XmlElementName => "SoftwareModules";

        /// <inheritdoc/>
        protected override SoftwareModule CreateItem(XmlReader reader)
        {
            if (reader.Name == "CalvarixSoftwareModule")
            {
                return new SoftwareModule();
            }
            else
            {
                return null;
            }
        }

        /// <inheritdoc />
        protected override void OnInsert(string key, SoftwareModule value)
        {
            foreach (var publishedApi in value.PublishedAPIs)
            {
                if (!ConfigStore.PublishedApis.TryGetValue(
                    publishedApi.Name,
                    publishedApi.Type,
                    publishedApi.MajorVersion,
                    publishedApi.MinorVersion,
                    out var configStorePublishedApi))
                {
                    throw ErrorService.EntityNotInConfigStore(publishedApi, value);
                }
                else if (publishedApi != configStorePublishedApi)
                {
                    throw ErrorService.EntityAlreadyInConfigStore(publishedApi, value);
                }
            }

            // This runs only after every published API has passed, so a failing API throws before
            // any data component is checked.
            DataComponentCollection.ValidateApiReferences(ConfigStore, value.DataComponents);
        }

        /// <inheritdoc />
        protected override void OnInsertComplete(string name, SoftwareModule value)
        {
            foreach (var session in ConfigStore.Sessions)
            {
                // Matching is by name, so a session that only has the name recorded picks up the
                // module here. The Session setter then clones each data component the module marks
                // as required into the session, replacing any component of the same name.
                if (session.SoftwareModuleName == value.Name)
                {
                    session.SoftwareModule = value;
                }
            }
        }

        /// <inheritdoc />
        protected override void OnRemoveComplete(string key, SoftwareModule value)
        {
            foreach (var session in ConfigStore.Sessions)
            {
                if (session.SoftwareModuleName == value.Name)
                {
                    // Setting null clears the link but keeps SoftwareModuleName and any copied
                    // data components, so adding a module with that name again relinks the
                    // session.
                    session.SoftwareModule = null;
                }
            }
        }

        internal override void AssignIds()
        {
            foreach (var module in InnerDictionary.Values)
            {
                module.AssignId();
                module.DataComponents.AssignIds();
                module.PhysicalNames.AssignIds();
            }
        }
    }
}
