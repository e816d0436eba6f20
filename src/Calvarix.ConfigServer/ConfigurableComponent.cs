/*
 * Base for entities that carry a description and their own data components, adding both to the XML
 * reading and writing done by Entity. ReadElement handles the two elements it knows and passes any
 * other name to the base class; WriteElement writes the base elements first, then Description,
 * then the data components.
 */
using System.Xml;

namespace Calvarix.ConfigServer
{
    /// <summary>
    /// Represents a component of an CALVARIX system that can specify <see cref="DataComponent"/>s.
    /// </summary>
    public abstract class ConfigurableComponent : Entity
    {
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; } = string.Empty;

        internal ConfigurableComponent()
        {
            // The collection is created with this instance as its owner in both constructors, so
            // every derived component always has one.
            DataComponents = new DataComponentCollection(this);
        }

        protected ConfigurableComponent(string name)
            : base(name, false)
        {
            DataComponents = new DataComponentCollection(this);
        }

        /// <summary>
        /// Gets the <see cref="DataComponentCollection"/> of this instance.
        /// </summary>
        public DataComponentCollection DataComponents { get; }

        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            switch (reader.Name)
            {
                case "Description":
                    Description = reader.ReadElementContentAsString();
                    break;
                case "DataComponents":
                    DataComponents.Deserialize(reader, configStore);
                    break;
                default:
                    // Unrecognised names go to Entity's handling, which decides whether the
                    // element is consumed.
                    return base.ReadElement(reader, configStore);
            }
            return true;
        }

        protected override void WriteElement(XmlWriter writer)
        {
            // Base elements are written before Description and DataComponents.
            base.WriteElement(writer);
            writer.WriteElementString("Description", Description);
            DataComponents.Serialize(writer);
        }
    }
}
