/*
 * A named true/false data component that stores its value in a Value child element after the base
 * elements. Writing emits "1" or "0", and reading uses XmlReader's boolean parsing, which accepts
 * those digits as well as "true" and "false", so a value written here reads back unchanged.
 */
using System.Xml;

namespace Calvarix.ConfigServer
{
    public sealed class CalvarixBoolean : DataComponent
    {
        public CalvarixBoolean(string name, bool value, bool readOnly = true, SessionUsage usedInSession = SessionUsage.Optional)
            : base(name, readOnly, usedInSession)
        {
            Value = value;
        }

        internal CalvarixBoolean()
        {
        }

        public bool Value { get; set; }

        internal override string XmlElementName
        {
            get { return "CalvarixBoolean"; }
        }

        public override string Type
        {
            get { return DataComponentTypeNames.Boolean; }
        }

        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            if (reader.Name == "Value")
            {
                Value = reader.ReadElementContentAsBoolean();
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
            // Digits rather than words, matching how DriverSession writes its flags.
            writer.WriteElementString("Value", Value ? "1" : "0");
        }
    }
}
