using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace Calvarix.ConfigServer
{
    /// <summary>
    /// Provides a collection base for values which can be either the ConfigStore itself (top-level collections)
    /// or an child of an instance of Entity.
    /// </summary>
    [DebuggerDisplay("{GetDebuggerDisplay()}")]
    public abstract class EntityCollectionBase<TEntity> : IEntityCollection, IEnumerable, IEnumerable<TEntity> where TEntity : Entity
    {
        /// <summary>
        /// Parent must be a ConfigStore or an Entity; ConfigStore casts anything else to Entity.
        /// </summary>
        protected EntityCollectionBase(object parent)
        {
            Parent = parent;
        }

        protected abstract TEntity CreateItem(XmlReader reader);
        
        ConfigStore IEntityCollection.ConfigStore => ConfigStore;

        internal object Parent { get; set; } // either ConfigStore or Entity
        internal ConfigStore ConfigStore
        {
            get
            {
                // For a nested collection this is null until the owning entity is itself in a
                // store-attached collection.
                return (Parent as ConfigStore) ?? (((Entity)Parent).ConfigStore);
            }
        }

        internal abstract string XmlElementName { get; }

        protected Dictionary<string, TEntity> InnerDictionary { get; } = new Dictionary<string, TEntity>();

        /// <summary>
        /// Reads and deserializes a collection of entities from an XML file.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="configStore"></param>
        internal void Deserialize(XmlReader reader, ConfigStore configStore)
        {
            // An empty collection element has no end tag, so only one Read is needed.
            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement(XmlElementName);

                // Read until we reach the end of this element
                while (reader.Name != XmlElementName)
                {
                    // CreateItem returns an unitialized value of TEntity based on reader.Name
                    var entity = CreateItem(reader);
                    if (entity == null)
                    {
                        throw ErrorService.UnexpectedXmlElement(reader.Name);
                    }
                    // Entity.Deserialize returns Entity, so the result is cast back to TEntity
                    entity = (TEntity)entity.Deserialize(reader, configStore);
                    // Add runs the OnInsert checks, so referenced entities must already exist in
                    // the store when the XML is read.
                    Add(entity);
                }

                reader.ReadEndElement();
            }
        }

        internal virtual void AssignIds()
        {
            foreach (TEntity entity in InnerDictionary.Values)
            {
                entity.AssignId();
            }
        }

        internal virtual void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(XmlElementName);

            foreach (TEntity entity in InnerDictionary.Values)
            {
                // Derived collections that only refer to entities owned elsewhere override this to
                // write idrefs instead of full definitions.
                if (ShouldSerializeReferences)
                {
                    entity.SerializeReference(writer);
                }
                else
                {
                    entity.Serialize(writer);
                }
            }

            writer.WriteEndElement();
        }

        protected virtual bool ShouldSerializeReferences
        {
            get { return false; }
        }

        protected virtual void OnClear()
        {
        }

        protected virtual void OnClearComplete()
        {
        }

        protected virtual void OnGet(string key, TEntity currentValue)
        {
        }

        protected virtual void OnInsert(string key, TEntity value)
        {
        }

        protected virtual void OnInsertComplete(string key, TEntity value)
        {
        }

        protected virtual void OnRemove(string key, TEntity value)
        {
        }

        protected virtual void OnRemoveComplete(string key, TEntity value)
        {
        }

        public int Count
        {
            get { return InnerDictionary.Count; }
        }

        /// <summary>
        /// Add an item to the collection.
        /// </summary>
        /// <param name="value"></param>
        public void Add(TEntity value)
        {
            // A duplicate key makes Dictionary.Add throw after OnInsert has already run.
            string key = value.Key;
            
            OnInsert(key, value);

            InnerDictionary.Add(key, value);

            // The child may need to be able to find this collection.
            // However, in the OnInsert() method the child is not yet
            // in the collection, so it will not yet have a parent
            try
            {
                SetParentCollection(value, this);
                OnInsertComplete(key, value);
            }
            catch
            {
                InnerDictionary.Remove(key);
                SetParentCollection(value, null);
                throw;
            }
        }

        /// <summary>
        /// Clear all of the items from the collection.
        /// </summary>
        public void Clear()
        {
            OnClear();
            // OnClear or any item's OnRemove (for example a still-referenced entity) can veto by
            // throwing before anything is detached.
            var entries = new List<KeyValuePair<string, TEntity>>(InnerDictionary);
            foreach (var entry in entries)
            {
                OnRemove(entry.Key, entry.Value);
            }
            foreach (TEntity entity in InnerDictionary.Values)
            {
                // In case the entity gets added to another collection before
                // this method returns, set the parent collection to null
                SetParentCollection(entity, null);
            }
            InnerDictionary.Clear();
            // Each item's OnRemoveComplete keeps mirrored collections in step, as Remove does.
            foreach (var entry in entries)
            {
                OnRemoveComplete(entry.Key, entry.Value);
            }
            OnClearComplete();
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return InnerDictionary.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return InnerDictionary.Values.GetEnumerator();
        }

        protected TEntity IndexerGet(string key)
        {
            TEntity value = InnerDictionary[key];
            OnGet(key, value);
            return value;
        }

        protected bool RemoveCore(string key)
        {
            // A missing key returns false without calling any hook.
            if (InnerDictionary.ContainsKey(key))
            {
                TEntity value = InnerDictionary[key];
                // A throw from OnRemove (for example a still-referenced entity) leaves the entry
                // in place.
                OnRemove(key, value);

                InnerDictionary.Remove(key);
                try
                {
                    SetParentCollection(value, null);
                    OnRemoveComplete(key, value);
                }
                catch
                {
                    SetParentCollection(value, this);
                    InnerDictionary.Add(key, value);
                    throw;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        protected bool TryGetValueCore(string key, out TEntity value)
        {
            bool foundIt = InnerDictionary.TryGetValue(key, out value);
            if (foundIt)
            {
                OnGet(key, value);
            }
            return foundIt;
        }

        /// <summary>
        /// A collection that only refers to entities owned elsewhere leaves their owner as it is.
        /// </summary>
        private void SetParentCollection(TEntity entity, IEntityCollection parentCollection)
        {
            if (!ShouldSerializeReferences)
            {
                entity.ParentCollection = parentCollection;
            }
        }

        protected virtual string GetDebuggerDisplay()
        {
            return string.Format("Count = {0}", Count);
        }
    }
}
