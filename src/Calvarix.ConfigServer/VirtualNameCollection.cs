using System.Xml;

namespace Calvarix.ConfigServer
{
	/// <summary>
	/// Represents a collection of <see cref="VirtualName"/> objects.
	/// </summary>
	public sealed class VirtualNameCollection : EntityCollection<VirtualName>
	{
		internal VirtualNameCollection(Session session)
			: base(session)
		{
		}

		/// <summary>
		/// Gets the session that contains this collection.
		/// </summary>
		/// <value>The session that contains this collection, or <c>null</c> if not within a session.</value>
		public Session Session
		{
			get { return (Session)Parent; }
		}

		internal override string XmlElementName
		{
			get { return XmlElements.VirtualNames; }
		}

		protected override VirtualName CreateItem(XmlReader reader)
		{
			// Returning null for any other element name tells the base collection the element is
			// not an item of this collection.
			return reader.Name == XmlElements.CalvarixVirtualName ? new VirtualName() : null;
		}

		internal override void AssignIds()
		{
			// Each virtual name gets its id first, and then its ranges get theirs, so the nested
			// ranges are numbered as well.
			foreach (var virtualName in InnerDictionary.Values)
			{
				virtualName.AssignId();
				virtualName.VirtualRanges.AssignIds();
			}
		}
	}
}
