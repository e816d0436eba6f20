/*
 * A named text data component whose only extra state is Value, stored as a Value child element
 * after the base elements; any other element name is passed to the base reader.
 */
using System.Xml;

namespace Calvarix.ConfigServer
{
    public sealed class CalvarixString : DataComponent
    {
        public CalvarixString(string name, string value, bool readOnly = true, SessionUsage usedInSession = SessionUsage.Optional)
            : base(name, readOnly, usedInSession)
        {
            Value = value;
        }

        internal CalvarixString()
        {
        }

        public string Value { get; set; }

        internal override string XmlElementName
        {
            get { return "CalvarixString"; }
        }

        public override string Type
        {
            get { return DataComponentTypeNames.String; }
        }

        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            if (reader.Name == "Value")
            {
                Value = reader.ReadElementContentAsString();
            }
            else
            {
                return base.ReadElement(reader, configStore);
            }
            return true;
        }

        protected override void WriteElement(XmlWriter writer)
        {
            base.WriteElement(writer);
            // A null Value is still written, as an empty Value element, and
            // ReadElementContentAsString returns an empty string for an empty element, so null
            // reads back as empty.
            writer.WriteElementString("Value", Value);
        }
    }
}
