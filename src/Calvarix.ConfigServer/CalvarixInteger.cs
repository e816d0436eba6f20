/*
 * A named 64-bit integer data component with an optional units label. Value is written through
 * XmlConvert, so the text is culture-invariant: for example, 1500 becomes "1500" with no group
 * separators. ReadElementContentAsLong parses it back, and text outside the long range is rejected
 * by that read.
 */
using System.Xml;

namespace Calvarix.ConfigServer
{
    public sealed class CalvarixInteger : DataComponent
    {
        public CalvarixInteger(string name, long value, string units = "", bool readOnly = true, SessionUsage usedInSession = SessionUsage.Optional)
            : base(name, readOnly, usedInSession)
        {
            Value = value;
            Units = units;
        }

        internal CalvarixInteger()
        {
        }

        public long Value { get; set; }
        public string Units { get; set; }

        public override string Type
        {
            get { return DataComponentTypeNames.Integer; }
        }

        internal override string XmlElementName
        {
            get { return "CalvarixInteger"; }
        }

        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            switch (reader.Name)
            {
                case "Value":
                    Value = reader.ReadElementContentAsLong();
                    break;
                case "Units":
                    Units = reader.ReadElementContentAsString();
                    break;
                default:
                    return base.ReadElement(reader, configStore);
            }

            return true;
        }

        protected override void WriteElement(XmlWriter writer)
        {
            base.WriteElement(writer);
            // Units is written before Value, but reading accepts the two in either order because
            // each element is matched by name in ReadElement.
            writer.WriteElementString("Units", Units);
            writer.WriteElementString("Value", XmlConvert.ToString(Value));
        }
    }
}
