using System;
using System.IO;
using System.Xml;

namespace Calvarix.ConfigServer
{
    /// <summary>
    /// The base class for all types of data components which all inherit from this class.
    /// </summary>
    public abstract class DataComponent : Entity, ICloneable
    {
        private string _helpFilePath = string.Empty;
        private SessionUsage _usedInSession = SessionUsage.Optional;

        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Gets the <c>Type</c> <see cref="string"/> of this data component.
        /// </summary>
        public abstract string Type { get; }

        public string SoftwareModuleKey { get; set; } = string.Empty;

        /// <summary>
        /// Components built in code default to read-only, unlike the parameterless deserialization
        /// path, where ReadOnly stays false until the XML sets it.
        /// </summary>
        internal DataComponent(string name, bool readOnly = true, SessionUsage usedInSession = SessionUsage.Optional)
            : base(name, false)
        {
            ReadOnly = readOnly;
            UsedInSession = usedInSession;
        }

        internal DataComponent()
        {
        }

        /// <summary>
        /// Gets the <see cref="DataComponentCollection"/> that this object is owned by.
        /// </summary>
        private DataComponentCollection ParentCollection
        {
            get { return (DataComponentCollection)base.ParentCollection; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this data component
        /// can be configured from an CALVARIX application.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this data component is used by sessions.
        /// A data component owned by a <see cref="HardwareAsset"/> must use <see cref="SessionUsage.None"/>.
        /// </summary>
        public SessionUsage UsedInSession
        {
            get
            {
                return _usedInSession;
            }
            // The check runs only when a parent collection is set; a component not yet added
            // accepts any value, and the parent type is read at the moment of assignment.
            set
            {
                if ((ParentCollection?.Parent is HardwareAsset) && (value != SessionUsage.None))
                {
                    throw ErrorService.HardwareAssetDataComponentUsedInSessionMustBeNone();
                }
                _usedInSession = value;
            }
        }

        /// <summary>
        /// Gets or sets the HelpContextId of this data component in the help file.
        /// </summary>
        public int HelpContextId { get; set; }

        /// <summary>
        /// Gets or sets the absolute path to the help file that contains help for this data component.
        /// </summary>
        public string HelpFilePath
        {
            get
            {
                return _helpFilePath;
            }
            set
            {
                // Null, empty or whitespace is accepted as "no help file"; anything else must be
                // rooted, such as "C:\help\x.chm".
                if (!StringUtilities.IsNullOrWhiteSpace(value) && !Path.IsPathRooted(value))
                {
                    throw new ArgumentException("HelpFilePath must be an absolute path.");
                }
                _helpFilePath = value;
            }
        }

        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            switch (reader.Name)
            {
                case "Description":
                    Description = reader.ReadElementContentAsString();
                    break;
                case "ReadOnly":
                    ReadOnly = reader.ReadElementContentAsBoolean();
                    break;
                case "UsedInSession":
                    // Case-insensitive, so "none" and "None" both parse. A name that does not
                    // parse becomes an element-specific error. A numeric string is also accepted
                    // by Enum.Parse even if no member has that value.
                    string value = reader.ReadElementContentAsString();
                    try
                    {
                        UsedInSession = (SessionUsage)Enum.Parse(typeof(SessionUsage), value, true);
                    }
                    catch (ArgumentException)
                    {
                        throw ErrorService.InvalidValueForElement(value, "UsedInSession");
                    }
                    break;

                case "Type":
                    // The type is determined by the derived class, so the stored value is discarded.
                    reader.Skip();
                    break;
                // The XML element is spelled "HelpContextID" while the property is HelpContextId;
                // both read and write use the XML spelling.
                case "HelpContextID":
                    HelpContextId = reader.ReadElementContentAsInt();
                    break;
                case "HelpFilePath":
                    HelpFilePath = reader.ReadElementContentAsString();
                    break;
                case "SoftwareModuleKey":
                    SoftwareModuleKey = reader.ReadElementContentAsString();
                    break;
                default:
                    return base.ReadElement(reader, configStore);
            }
            return true;
        }

        protected override void WriteElement(XmlWriter writer)
        {
            base.WriteElement(writer);
            writer.WriteElementString("Description", Description);
            // Written as "1"/"0", which the xs:boolean reader used on load accepts.
            writer.WriteElementString("ReadOnly", ReadOnly ? "1" : "0");
            writer.WriteElementString("UsedInSession", UsedInSession.ToString());
            writer.WriteElementString("Type", Type);
            writer.WriteElementString("HelpContextID", HelpContextId.ToString());
            writer.WriteElementString("HelpFilePath", HelpFilePath);
            writer.WriteElementString("SoftwareModuleKey", SoftwareModuleKey);
        }

        /// <summary>
        /// Shallow copy: the parent and other reference fields are shared with the original.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}
