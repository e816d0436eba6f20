/*
 * A configurable component that records an IO resource descriptor string alongside its data
 * components, written after the base elements as IOResourceDescriptor. References to it resolve
 * through the config store's hardware assets.
 */
using System.Xml;

namespace Calvarix.ConfigServer
{
    public sealed class HardwareAsset : ConfigurableComponent
    {
        public HardwareAsset(string name, string ioResourceDescriptor, params DataComponent[] dataComponents) : base(name)
        {
            IOResourceDescriptor = ioResourceDescriptor;

            foreach (DataComponent component in dataComponents)
            {
                // Each component passes through the data component collection's insert check,
                // which for a collection whose parent is a hardware asset rejects any
                // UsedInSession other than None, so the constructor can throw partway through the
                // list.
                DataComponents.Add(component);
            }
        }

        internal HardwareAsset()
        {
        }

        public string IOResourceDescriptor { get; set; }

        internal override string XmlElementName
        {
            get { return "CalvarixHardwareAsset"; }
        }

        internal override IEntityCollection GetMasterCollection(ConfigStore configStore)
        {
            return configStore.HardwareAssets;
        }

        protected override void WriteElement(XmlWriter writer)
        {
            base.WriteElement(writer);
            writer.WriteElementString("IOResourceDescriptor", IOResourceDescriptor);
        }

        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            if (reader.Name == "IOResourceDescriptor")
            {
                IOResourceDescriptor = reader.ReadElementContentAsString();
            }
            else
            {
                return base.ReadElement(reader, configStore);
            }

            return true;
        }
    }
}
