/*
 * Holds the inclusive integer ranges owned by one physical name and creates a range when the
 * reader is on a CalvarixPhysicalRange element. It refuses to remove the last range from a
 * physical name whose name is blank.
 */
namespace Calvarix.ConfigServer
{
    using System.Xml;

    /// <summary>
    /// A set of physical ranges.
    /// </summary>
    public sealed class PhysicalRangeCollection : EntityCollection<PhysicalRange>
    {
        internal PhysicalRangeCollection(PhysicalName physicalName)
            : base(physicalName)
        {
        }

        /// <summary>
        /// Gets the physical name the physical ranges belong to.
        /// </summary>
        public PhysicalName PhysicalName => (PhysicalName)Parent;

        internal override string XmlElementName => "PhysicalRanges";

        /// <inheritdoc/>
        protected override PhysicalRange CreateItem(XmlReader reader)
        {
            if (reader.Name == "CalvarixPhysicalRange")
            {
                return new PhysicalRange();
            }
            else
            {
                return null;
            }
        }

        /// <inheritdoc />
        protected override void OnRemove(string key, PhysicalRange value)
        {
            // Keeps the PhysicalName constructor rule that a blank name needs at least one range.
            // With Count at 1 this removal would leave none, so it throws before the base removal
            // runs.
            if ((Count == 1) && StringUtilities.IsNullOrWhiteSpace(PhysicalName.Name))
            {
                throw ErrorService.CannotRemovePhysicalRange();
            }

            base.OnRemove(key, value);
        }
    }
}
