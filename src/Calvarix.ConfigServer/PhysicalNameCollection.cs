namespace Calvarix.ConfigServer
{
    using System.Xml;

    /// <summary>
    /// A set of physical names.
    /// </summary>
    public sealed class PhysicalNameCollection : EntityCollection<PhysicalName>
    {
        internal PhysicalNameCollection(Entity parent)
            : base(parent)
        {
        }

        internal override string XmlElementName => "PhysicalNames";

        /// <inheritdoc/>
        protected override PhysicalName CreateItem(XmlReader reader)
        {
            if (reader.Name == "CalvarixPhysicalName")
            {
                return new PhysicalName();
            }
            else
            {
                return null;
            }
        }

        internal override void AssignIds()
        {
            // Each physical range, then each nested physical name, gets its id right after its
            // owning physical name, so ids follow the nesting order.
            foreach (var physicalName in InnerDictionary.Values)
            {
                physicalName.AssignId();
                physicalName.PhysicalRanges.AssignIds();
                physicalName.PhysicalNames.AssignIds();
            }
        }
    }
}
