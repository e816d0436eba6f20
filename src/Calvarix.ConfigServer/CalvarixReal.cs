/*
 * A named double-precision data component with an optional units label, written as Units then
 * Value after the base elements. XmlConvert gives invariant, round-trippable text, so 2.5 is
 * written as "2.5" whatever the culture. Infinity and NaN come out as "INF" and "NaN", which
 * ReadElementContentAsDouble accepts on read.
 */
using System.Xml;

namespace Calvarix.ConfigServer
{
    public sealed class CalvarixReal : DataComponent
    {
        public CalvarixReal(string name, double value, string units = "", bool readOnly = true, SessionUsage usedInSession = SessionUsage.Optional)
            : base(name, readOnly, usedInSession)
        {
            Value = value;
            Units = units;
        }

        internal CalvarixReal()
        {
        }

        public double Value { get; set; }
        public string Units { get; set; }

        public override string Type
        {
            get { return DataComponentTypeNames.Real; }
        }

        internal override string XmlElementName
        {
            get { return "CalvarixReal"; }
        }

        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            // Elements are matched by name, so the order of Units and Value in the input does not
            // matter.
            switch (reader.Name)
            {
                case "Value":
                    Value = reader.ReadElementContentAsDouble();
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
            writer.WriteElementString("Units", Units);
            writer.WriteElementString("Value", XmlConvert.ToString(Value));
        }
    }
}
