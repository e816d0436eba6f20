using System.Xml;

namespace Calvarix.ConfigServer
{
	/// <summary>
	/// Represents a collection of <see cref="VirtualRange"/> objects.
	/// </summary>
	public sealed class VirtualRangeCollection : EntityCollection<VirtualRange>
	{
		internal VirtualRangeCollection(VirtualName virtualName)
			: base(virtualName)
		{
		}

		/// <summary>
		/// Gets the virtual name that contains this collection.
		/// </summary>
		/// <value>The virtual name that contains this collection.</value>
		public VirtualName VirtualName
		{
			get { return (VirtualName)Parent; }
		}

		internal override string XmlElementName
		{
			get { return XmlElements.VirtualRanges; }
		}

		protected override VirtualRange CreateItem(XmlReader reader)
		{
			return reader.Name == XmlElements.CalvarixVirtualRange ? new VirtualRange() : null;
		}

		protected override void OnRemove(string key, VirtualRange value)
		{
			// Refuses to remove the last range when MapTo is blank, because a virtual name with no
			// range and no MapTo would break the rule enforced by the MapTo setter.
			if (Count == 1 && StringUtilities.IsNullOrWhiteSpace(VirtualName.MapTo))
				throw ErrorService.CannotRemoveVirtualRange();

			base.OnRemove(key, value);
		}
	}
}
