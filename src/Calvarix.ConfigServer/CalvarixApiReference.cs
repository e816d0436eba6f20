/*
 * A data component that holds a string value plus a link to a published API, and round-trips both
 * through the shared XML read and write hooks. On write the API appears only as an idref element,
 * so its full definition is stored elsewhere. On read the nested element goes through
 * PublishedApi.Deserialize, which for an empty element carrying an idref looks that id up in the
 * published API's master collection.
 */
using System.Xml;

namespace Calvarix.ConfigServer
{
    public sealed class CalvarixApiReference : DataComponent
    {
        public CalvarixApiReference(string name, string value, PublishedApi publishedApi,
            bool readOnly = true, SessionUsage usedInSession = SessionUsage.Optional)
            : base(name, readOnly, usedInSession)
        {
            Value = value;
            PublishedApi = publishedApi;
        }

        internal CalvarixApiReference()
        {
        }

        internal override string XmlElementName
        {
            get { return "CalvarixAPIReference"; }
        }

        public string Value { get; set; }
        public PublishedApi PublishedApi { get; set; }

        public override string Type
        {
            get { return DataComponentTypeNames.APIReference; }
        }

        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            switch (reader.Name)
            {
                case "Value":
                    Value = reader.ReadElementContentAsString();
                    break;
                case "CalvarixPublishedAPI":
                    PublishedApi = (PublishedApi)(new PublishedApi().Deserialize(reader, configStore));
                    break;
                default:
                    return base.ReadElement(reader, configStore);
            }

            return true;
        }

        protected override void WriteElement(XmlWriter writer)
        {
            base.WriteElement(writer);
            writer.WriteElementString("Value", Value);
            // Skipped when no API is set, so the element is absent rather than empty.
            PublishedApi?.SerializeReference(writer);
        }
   }
}
