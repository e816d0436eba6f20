/*
 * A named data component that nests other data components in its own DataComponentCollection,
 * serialized as a DataComponents child element after the base elements. The collection is created
 * with the structure as its parent, so its config store is found through the structure. While the
 * structure is in no collection that store is null, so components added by the constructors skip
 * the API-reference check. Clone copies the structure and every child, so the copy shares no
 * children with the source.
 */
using System.Xml;

namespace Calvarix.ConfigServer
{
    public sealed class CalvarixStructure : DataComponent
    {
        /// <summary>
        /// Always read-only with Optional session usage; use the other constructor to choose either
        /// setting.
        /// </summary>
        public CalvarixStructure(string name, params DataComponent[] dataComponents)
            : base(name, true, SessionUsage.Optional)
        {
            DataComponents = new DataComponentCollection(this);
            Initialize(dataComponents);
        }

        public CalvarixStructure(string name, bool readOnly = true, SessionUsage usedInSession = SessionUsage.Optional, params DataComponent[] dataComponents)
            : base(name, readOnly, usedInSession)
        {
            DataComponents = new DataComponentCollection(this);
            Initialize(dataComponents);
        }

        private void Initialize(DataComponent[] dataComponents)
        {
            foreach (DataComponent component in dataComponents)
            {
                DataComponents.Add(component);
            }
        }

        internal CalvarixStructure()
        {
            DataComponents = new DataComponentCollection(this);
        }

        internal override string XmlElementName
        {
            get { return "CalvarixStructure"; }
        }

        public DataComponentCollection DataComponents { get; private set; }

        public override string Type
        {
            get { return DataComponentTypeNames.Structure; }
        }

        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            if (reader.Name == "DataComponents")
            {
                DataComponents.Deserialize(reader, configStore);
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
            DataComponents.Serialize(writer);
        }

        /// <summary>
        /// Creates a deep clone of the CalvarixStructure
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            CalvarixStructure returnVal = (CalvarixStructure)base.Clone();
            // The copy gets its own collection, parented to the copy, before any children are
            // added to it.
            returnVal.DataComponents = new DataComponentCollection(returnVal);
            foreach (DataComponent child in DataComponents)
            {
                // For a nested structure this call reaches this same override, so the copy is deep
                // at every level.
                DataComponent clonedChild = (DataComponent)child.Clone();
                clonedChild.ReadOnly = false; // the child should always be read/write within a structure -- the structure's ReadOnly property is enough
                returnVal.DataComponents.Add(clonedChild);
            }
            return returnVal;
        }
    }
}
