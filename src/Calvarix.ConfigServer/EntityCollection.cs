/*
 * Adds name-keyed access over the base dictionary. The indexer throws KeyNotFoundException for a
 * missing name, while TryGetValue and Remove return false. Only the indexer and a successful
 * TryGetValue call the OnGet hook.
 */
namespace Calvarix.ConfigServer
{
    public abstract class EntityCollection<TEntity> : EntityCollectionBase<TEntity> where TEntity : Entity
    {
        protected EntityCollection(object parent) : base(parent)
        {
        }

        public TEntity this[string name]
        {
            get
            {
                return IndexerGet(name);
            }
        }

        public bool ContainsKey(string name)
        {
            return InnerDictionary.ContainsKey(name);
        }

        public bool Remove(string name)
        {
            return RemoveCore(name);
        }

        public bool TryGetValue(string name, out TEntity value)
        {
            return TryGetValueCore(name, out value);
        }
    }
}
