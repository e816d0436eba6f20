namespace Calvarix.ConfigServer
{
    using System;
    using System.Text.RegularExpressions;
    using System.Xml;

    /// <summary>
    /// Maps a logical entity to a physical entity for a particular instrument model.
    /// </summary>
    public sealed class PhysicalName : Entity
    {
        /// <summary>
        /// Gets or sets the connection resource name.
        /// </summary>
        public string RCName { get; set; } = string.Empty;

        /// <summary>
        /// Creates a new instance of the <see cref="PhysicalName"/> class.
        /// </summary>
        /// <param name="name">The name of the physical name.</param>
        /// <param name="children">The physical names and physical ranges to add immediately to the new instance.</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="name"/> is empty or contains invalid characters. Or, the instance is created without a
        /// name and without any physical ranges.
        /// </exception>
        public PhysicalName(string name, params Entity[] children)
            : base(name, true)
        {
            // An empty or whitespace name is allowed here. The pattern is applied only to names
            // that have content.
            if (!StringUtilities.IsNullOrWhiteSpace(name) && !NamePattern.IsMatch(name))
            {
                throw ErrorService.InvalidCharactersInPhysicalName(name);
            }

            PhysicalNames = new PhysicalNameCollection(this);
            PhysicalRanges = new PhysicalRangeCollection(this);
            // The collections must exist before this loop adds children to them.
            foreach (var child in children)
            {
                if (child is PhysicalName physicalName)
                {
                    PhysicalNames.Add(physicalName);
                }
                else if (child is PhysicalRange physicalRange)
                {
                    PhysicalRanges.Add(physicalRange);
                }
                else
                {
                    throw ErrorService.InvalidChild(child, this);
                }
            }

            // This runs after the children are added, because an empty name is only valid when at
            // least one physical range was passed in.
            if (StringUtilities.IsNullOrWhiteSpace(name) && (PhysicalRanges.Count == 0))
            {
                throw new ArgumentException(
                    "The PhysicalRange name can only be empty if there are associated physical ranges.");
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PhysicalName"/> class. This constructor is called by
        /// the serializer.
        /// </summary>
        internal PhysicalName()
        {
            PhysicalNames = new PhysicalNameCollection(this);
            PhysicalRanges = new PhysicalRangeCollection(this);
        }

        internal override string XmlElementName => "CalvarixPhysicalName";

        /// <summary>
        /// Gets a collection of physical names.
        /// </summary>
        public PhysicalNameCollection PhysicalNames { get; }

        /// <summary>
        /// Gets a collection of physical ranges.
        /// </summary>
        public PhysicalRangeCollection PhysicalRanges { get; }

        /// <inheritdoc />
        protected override void WriteElement(XmlWriter writer)
        {
            base.WriteElement(writer);
            writer.WriteElementString("RCName", RCName);
            PhysicalNames.Serialize(writer);
            PhysicalRanges.Serialize(writer);
        }

        /// <inheritdoc />
        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            switch (reader.Name)
            {
                case "RCName":
                    RCName = reader.ReadElementContentAsString();
                    break;
                case "PhysicalNames":
                    PhysicalNames.Deserialize(reader, configStore);
                    break;
                case "PhysicalRanges":
                    PhysicalRanges.Deserialize(reader, configStore);
                    break;
                default:
                    return base.ReadElement(reader, configStore);
            }

            return true;
        }

        /// <summary>
        /// The pattern uses IgnorePatternWhitespace, so the spaces are ignored and it accepts one
        /// or more word characters or '!'. For example, "CH1!" matches and "CH 1" does not.
        /// </summary>
        internal static Regex NamePattern { get; } = new Regex(@"^ [\w!]+ $", RegexOptions.IgnorePatternWhitespace);
    }
}
