/*
 * A session that carries a driver setup string and six behaviour flags, adding them to the base
 * session elements in XML. Writing emits the flags as "1" or "0" in a fixed order after the base
 * elements. Reading matches each element by name, so the flags may arrive in any order, and names
 * it does not know go to the base reader. References to a driver session are resolved against the
 * config store's driver sessions.
 */
using System.Xml;

namespace Calvarix.ConfigServer
{
    public sealed class DriverSession : Session
    {
        public DriverSession(string name, params Entity[] children) : base(name, children)
        {
        }

        internal DriverSession()
        {
        }
        
        /// <summary>
        /// Starts empty rather than null, so the getter never returns null.
        /// </summary>
        public string DriverSetup { get; set; } = string.Empty;
        public bool Cache { get; set; }
        public bool InterchangeCheck { get; set; }
        public bool QueryInstrStatus { get; set; }
        public bool RangeCheck { get; set; }
        public bool RecordCoercions { get; set; }
        public bool Simulate { get; set; }

        internal override string XmlElementName
        {
            get { return "CalvarixDriverSession"; }
        }

        /// <summary>
        /// Used when loading an idref element: the id is searched for among the store's driver
        /// sessions, and an id not found there makes loading throw.
        /// </summary>
        internal override IEntityCollection GetMasterCollection(ConfigStore configStore)
        {
            return configStore.DriverSessions;
        }

        /// <summary>
        /// Base elements are written first; the order must match the schema's DriverSession
        /// sequence.
        /// </summary>
        protected override void WriteElement(XmlWriter writer)
        {
            base.WriteElement(writer);
            // Flags go out as digits; ReadElementContentAsBoolean accepts both digits and
            // true/false on read.
            writer.WriteElementString("Cache", Cache ? "1" : "0");
            writer.WriteElementString("DriverSetup", DriverSetup);
            writer.WriteElementString("InterchangeCheck", InterchangeCheck ? "1" : "0");
            writer.WriteElementString("QueryInstrStatus", QueryInstrStatus ? "1" : "0");
            writer.WriteElementString("RangeCheck", RangeCheck ? "1" : "0");
            writer.WriteElementString("RecordCoercions", RecordCoercions ? "1" : "0");
            writer.WriteElementString("Simulate", Simulate ? "1" : "0");
        }

        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            switch (reader.Name)
            {
                case "Cache":
                    Cache = reader.ReadElementContentAsBoolean();
                    break;
                case "DriverSetup":
                    // An empty DriverSetup element reads back as an empty string, matching the
                    // default.
                    DriverSetup = reader.ReadElementContentAsString();
                    break;
                case "InterchangeCheck":
                    InterchangeCheck = reader.ReadElementContentAsBoolean();
                    break;
                case "QueryInstrStatus":
                    QueryInstrStatus = reader.ReadElementContentAsBoolean();
                    break;
                case "RangeCheck":
                    RangeCheck = reader.ReadElementContentAsBoolean();
                    break;
                case "RecordCoercions":
                    RecordCoercions = reader.ReadElementContentAsBoolean();
                    break;
                case "Simulate":
                    Simulate = reader.ReadElementContentAsBoolean();
                    break;
                default:
                    return base.ReadElement(reader, configStore);
            }
            return true;
        }
    }
}
