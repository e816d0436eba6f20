using System;
using System.Diagnostics;
using System.Xml;

namespace Calvarix.ConfigServer
{
    /// <summary>
    /// This is the base class from which all other entity classes derive.  It
    /// provides a <see cref="Name"/> property, a method to retrieve the
    /// <see cref="ConfigStore"/>, and methods and properties for serializing
    /// and deserializing the entities to and from XML.
    /// </summary>
    [DebuggerDisplay("{GetDebuggerDisplay()}")]
    public abstract class Entity
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the entity.</param>
        /// <param name="allowEmptyName">Specifies whether to allow an empty name.</param>
        protected Entity(string name, bool allowEmptyName = false)
        {
            // Name validation can be turned off only by derived types that pass allowEmptyName;
            // the parameterless constructor skips it for deserialization, where Name is read from
            // XML.
            if (!allowEmptyName)
            {
                Requires.NotNullOrWhitespace(name, "name");
            }
            this.Name = name;
        }

        internal Entity()
        {
        }

        /// <summary>
        /// Denotes a 32-bit process (IntPtr is 4 bytes).
        /// </summary>
        internal static bool Is32BitProcess => IntPtr.Size == 4;

        /// <summary>
        /// Gets the <see cref="ConfigStore"/> to which this entity belongs.
        /// </summary>
        internal ConfigStore ConfigStore
        {
            get
            {
                // Null until the entity is added to a collection; AssignId depends on this being
                // set.
                return this.ParentCollection?.ConfigStore;
            }
        }

        /// <summary>
        /// Gets the unique identifier by which the entity will be referenced in the XML serialization.
        /// This ID is assigned by the <see cref="ConfigStore"/> once the entity has been added to
        /// the <see cref="ConfigStore"/>.
        /// </summary>
        internal string Id { get; set; }

        /// <summary>
        /// Gets or sets the IEntityCollection to which this entity belongs.
        /// </summary>
        internal IEntityCollection ParentCollection { get; set; }

        /// <summary>
        /// Gets the element name to use when serializing.
        /// </summary>
        internal abstract string XmlElementName { get; }

        /// <summary>
        /// Assigns a <see cref="ConfigStore"/>-unique ID for inclusion in the XML serialization.
        /// </summary>
        internal void AssignId()
        {
            // Only valid once the entity is in a collection attached to a store, otherwise
            // ConfigStore is null.
            Id = ConfigStore.CreateNextId();
        }
        
        /// <summary>
        /// Gets the <see cref="EntityCollectionBase{TEntity}"/> from which this entity can be found in the specified <see cref="ConfigStore"/>.
        /// </summary>
        /// <param name="configStore"></param>
        /// <returns></returns>
        internal virtual IEntityCollection GetMasterCollection(ConfigStore configStore)
        {
            return null;
        }

        /// <summary>
        /// Dictionary key used by collections; defaults to Name, so names must be unique within one
        /// collection.
        /// </summary>
        internal virtual string Key
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Name.  Names must be unique within a collection, but don't need
        /// to be unique across the entire file
        /// </summary>
        public string Name { get; private set; } = string.Empty;

        /// <summary>
        /// Reads and deserializes entities from an XML file.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="configStore"></param>
        /// <returns></returns>
        internal virtual Entity Deserialize(XmlReader reader, ConfigStore configStore)
        {
            Requires.NotNull(reader, "reader");
            Requires.NotNull(configStore, "configStore");

            if (reader.IsEmptyElement)
            {
                // a reference to another entity
                string idRef = reader.GetAttribute("idref");
                // The reader is advanced past the empty element before lookup, so the caller's
                // loop continues at the next sibling.
                reader.Read();

                if (!string.IsNullOrEmpty(idRef))
                {
                    // if the reference attribute is found (the XML should not be both a reference and a definition)
                    foreach (Entity entity in GetMasterCollection(configStore))
                    {
                        if (entity.Id == idRef)
                        {
                            return entity;
                        }
                    }

                    // Unreferenced reference should never occur
                    throw ErrorService.CannotResolveEntityReference(this, idRef);
                }
                else
                {
                    // an empty definition (should never occur)
                    return this;
                }
            }
            else
            {
                // a full definition

                // read the unique ID
                this.Id = reader.GetAttribute("id");

                // We can assume all non-reference entity definitions have the same element as their types,
                // and that the reader points to an element of the correct type:
                reader.ReadStartElement(XmlElementName);

                // we stop when we're done reading this element
                while (reader.Name != XmlElementName)
                {
                    if (!ReadElement(reader, configStore))
                    {
                        throw ErrorService.UnexpectedXmlElement(reader.Name);
                    }
                }
                
                reader.ReadEndElement();

                // Derived types may return a different entity than this; callers must use the
                // returned value.
                return AfterDeserializeEntityDefinition();
            }
        }

        protected virtual Entity AfterDeserializeEntityDefinition()
        {
            return this;
        }

        /// <summary>
        /// Reads an element and its value.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="configStore"></param>
        /// <returns></returns>
        protected virtual bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            // Returns true only when the element was consumed; each override handles its own names
            // first and falls back to the base.
            if (reader.Name == "Name")
            {
                Name = reader.ReadElementContentAsString();
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes an element and its value.
        /// </summary>
        /// <param name="writer"></param>
        protected virtual void WriteElement(XmlWriter writer)
        {
            writer.WriteElementString("Name", Name);
        }

        /// <summary>
        /// Serializes an entity.
        /// </summary>
        /// <param name="writer"></param>
        internal void Serialize(XmlWriter writer)
        {
            // We can assume there is a 1:1 correspondence between XML element names and entity types
            writer.WriteStartElement(XmlElementName);

            // Entities that never got an ID are written without an id attribute and cannot be the
            // target of an idref.
            if (!string.IsNullOrEmpty(Id))
            {
                writer.WriteAttributeString("id", Id);
            }
            WriteElement(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Serializes a reference to an entity.
        /// </summary>
        /// <param name="writer"></param>
        internal void SerializeReference(XmlWriter writer)
        {
            // We can assume there is a 1:1 correspondence between XML element names and entity types
            writer.WriteStartElement(XmlElementName);            
            // Id must already be assigned, or the reference cannot be resolved when the XML is
            // read back.
            writer.WriteAttributeString("idref", Id);
            writer.WriteEndElement();
        }

        protected virtual string GetDebuggerDisplay()
        {
            return "Name = " + Name + ", Id = " + Id;
        }
    }
}
