/*
 * Models a virtual name that maps to a MapTo string, a set of virtual ranges, or both, and writes
 * itself to and reads itself from Config Store XML. The public constructor checks the name and
 * adds its ranges, and the MapTo setter then rejects a blank value only when there are no ranges.
 * The internal constructor only creates the empty range collection, and ReadElement fills in the
 * rest.
 */
using System.Xml;

namespace Calvarix.ConfigServer
{
	/// <summary>
	/// Represents a convenience string for the end user that can be assigned to any
	/// number of physical instrument names.
	/// </summary>
	public sealed class VirtualName : Entity
	{
		private string _mapTo;

		public VirtualName(string name, string mapTo, params VirtualRange[] virtualRanges)
			: base(name, false)
		{
			// Uses the same name pattern that physical names must match.
			if (!PhysicalName.NamePattern.IsMatch(name))
				throw ErrorService.InvalidCharactersInVirtualName(name);

			VirtualRanges = new VirtualRangeCollection(this);
			
			// Ranges must be added before MapTo is set, because the setter counts them when
			// deciding whether an empty MapTo is allowed.
			foreach (var virtualRange in virtualRanges)
				VirtualRanges.Add(virtualRange);
			
			// A null MapTo becomes empty, which the setter accepts only if at least one range was
			// given.
			MapTo = mapTo ?? string.Empty;
		}

		internal VirtualName()
		{
			VirtualRanges = new VirtualRangeCollection(this);
		}

		internal override string XmlElementName
		{
			get { return XmlElements.CalvarixVirtualName; }
		}

		public string MapTo
		{
			get { return _mapTo; }
			set
			{
				// If there are no virtual ranges, map to can't be empty.
				if (StringUtilities.IsNullOrWhiteSpace(value) && VirtualRanges.Count == 0)
					throw ErrorService.VirtualNameMapToCannotBeEmpty();
				
				_mapTo = value;
			}
		}

		public VirtualRangeCollection VirtualRanges { get; private set; }

		protected override void WriteElement(XmlWriter writer)
		{
			base.WriteElement(writer);
			writer.WriteElementString(XmlElements.MapTo, MapTo);
			VirtualRanges.Serialize(writer);
		}

		protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
		{
			switch (reader.Name)
			{
				case XmlElements.MapTo:
					// Assigns the field directly because WriteElement puts MapTo before
					// VirtualRanges. While reading, no ranges are loaded yet, so the setter would
					// throw for a blank MapTo.
					_mapTo = reader.ReadElementContentAsString();
					break;

				case XmlElements.VirtualRanges:
					VirtualRanges.Deserialize(reader, configStore);
					break;

				default:
					return base.ReadElement(reader, configStore);
			}

			return true;
		}

		protected override string GetDebuggerDisplay()
		{
			return base.GetDebuggerDisplay() + " , MapTo = " + MapTo;
		}
	}
}
