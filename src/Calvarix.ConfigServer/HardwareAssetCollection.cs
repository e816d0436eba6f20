/*
 * The config store's top-level set of hardware assets, keyed by name. It loads only
 * CalvarixHardwareAsset elements, gives ids to each asset and its data components, and refuses to
 * remove an asset still in use.
 */
using System.Xml;

namespace Calvarix.ConfigServer
{
    public sealed class HardwareAssetCollection : EntityCollection<HardwareAsset>
    {
        internal HardwareAssetCollection(ConfigStore configStore) : base(configStore)
        {
        }

        internal override string XmlElementName
        {
            get { return "HardwareAssets"; }
        }

        protected override HardwareAsset CreateItem(XmlReader reader)
        {
            if (reader.Name != "CalvarixHardwareAsset")
            {
                return null;
            }

            return new HardwareAsset();
        }

        internal override void AssignIds()
        {
            foreach (HardwareAsset entity in InnerDictionary.Values)
            {
                entity.AssignId();
                entity.DataComponents.AssignIds();
            }
        }

        protected override void OnRemove(string key, HardwareAsset value)
        {
            // Make sure that its not referenced anywhere
            foreach (Session session in ConfigStore.Sessions)
            {
                if (session.HardwareAsset == value)
                {
                    throw ErrorService.CannotDeleteReferencedEntity(value);
                }
            }

            base.OnRemove(key, value);
        }
    }
}
