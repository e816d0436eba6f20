/*
 * Models a named span Min..Max of virtual indices, tied to a starting physical index, and writes
 * it to and reads it from Config Store XML. Each bound setter checks the pair, so both bounds must
 * be non-negative with Min ≤ Max. For example, to move 0..5 to 10..15, set Max to 15 first:
 * setting Min to 10 first throws, because 10 > 5.
 */
using System.Xml;

namespace Calvarix.ConfigServer
{
	/// <summary>
	/// Represents a range of virtual names that map to physical names.
	/// </summary>
	public sealed class VirtualRange : Entity
	{
		private int _min;
		private int _max;
		private int _startingPhysicalIndex;

		public VirtualRange(string name, int min, int max, int startingPhysicalIndex)
			: base(name, false)
		{
			// Checks both bounds before storing either one, so a failed construction leaves no
			// partly set range.
			ValidateMinMax(min, max);
			_min = min;
			_max = max;
			
			StartingPhysicalIndex = startingPhysicalIndex;
		}

		/// <summary>
		/// Leaves every field at zero for ReadElement to fill.
		/// </summary>
		internal VirtualRange()
		{
		}

		public int Min
		{
			get { return _min; }
			set
			{
				ValidateMinMax(value, _max);
				_min = value;
			}
		}

		public int Max
		{
			get { return _max; }
			set
			{
				ValidateMinMax(_min, value);
				_max = value;
			}
		}

		/// <summary>
		/// Equal bounds pass the check, so a range such as 3..3 covers a single index.
		/// </summary>
		private static void ValidateMinMax(int min, int max)
		{
			if (min < 0 || max < 0)
				throw ErrorService.VirtualRangeMinMaxCannotBeNegative();
				
			if (min > max)
				throw ErrorService.VirtualRangeMinMustBeLessThanMax();
		}

		public int StartingPhysicalIndex
		{
			get { return _startingPhysicalIndex; }
			set
			{
				if (value < 0)
					throw ErrorService.VirtualRangeStartingPhysicalIndexCannotBeNegative();

				_startingPhysicalIndex = value;
			}
		}

		internal override string XmlElementName
		{
			get { return XmlElements.CalvarixVirtualRange; }
		}

		protected override void WriteElement(XmlWriter writer)
		{
			base.WriteElement(writer);
			// Max is written before Min, which keeps the file order fixed, but reading works in
			// either order.
			writer.WriteElementString(XmlElements.Max, Max.ToString());
			writer.WriteElementString(XmlElements.Min, Min.ToString());
			writer.WriteElementString(XmlElements.StartingPhysicalIndex, StartingPhysicalIndex.ToString());
		}

		protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
		{
			switch (reader.Name)
			{
				// Reads straight into the field and skips the pair check. That check could fail if
				// Min arrived first while _max was still 0.
				case XmlElements.Max:
					_max = reader.ReadElementContentAsInt();
					break;

				case XmlElements.Min:
					_min = reader.ReadElementContentAsInt();
					break;

				case XmlElements.StartingPhysicalIndex:
					// Goes through the setter, so a negative value in the file throws.
					StartingPhysicalIndex = reader.ReadElementContentAsInt();
					break;

				default:
					return base.ReadElement(reader, configStore);
			}

			return true;
		}

		protected override string GetDebuggerDisplay()
		{
			return string.Format("{0}, Min = {1}, Max = {2}, StartingPhysicalIndex = {3}", base.GetDebuggerDisplay(), Min, Max, StartingPhysicalIndex);
		}
	}
}
