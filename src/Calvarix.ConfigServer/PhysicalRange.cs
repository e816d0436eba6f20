namespace Calvarix.ConfigServer
{
    using System;
    using System.Xml;

    /// <summary>
    /// Represents a range of integers, inclusive.
    /// </summary>
    public sealed class PhysicalRange : Entity
    {
        private int _max;
        private int _min;

        /// <summary>
        /// Creates a new instance of the <see cref="PhysicalRange"/> class.
        /// </summary>
        /// <param name="name">The name of the physical range.</param>
        /// <param name="min">The minimum value of the physical range.</param>
        /// <param name="max">The maximum value of the physical range.</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="name"/> is empty.</exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="min"/> is greater than <paramref name="max"/>. Or, <paramref name="min"/> or
        /// <paramref name="max"/> is negative.
        /// </exception>
        public PhysicalRange(string name, int min, int max)
            : base(name, false)
        {
            // Validation comes before either field is set, so a rejected range leaves no partial
            // state.
            ValidateMinMax(min, max);
            _min = min;
            _max = max;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PhysicalRange"/> class. This constructor is called by
        /// the serializer.
        /// </summary>
        internal PhysicalRange()
        {
        }

        internal override string XmlElementName => "CalvarixPhysicalRange";

        /// <summary>
        /// Gets or sets the minimum value of the range.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// <see cref="Min"/> is greater than <see cref="Max"/>. Or, <see cref="Min"/> is negative.
        /// </exception>
        public int Min
        {
            get
            {
                return _min;
            }

            set
            {
                // Min is checked against the current Max. To move a range upward, for example from
                // 0..5 to 10..20, set Max first, because setting Min to 10 first would throw.
                ValidateMinMax(value, _max);
                _min = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum value of the range.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// <see cref="Min"/> is greater than <see cref="Max"/>. Or, <see cref="Max"/> is negative.
        /// </exception>
        public int Max
        {
            get
            {
                return _max;
            }

            set
            {
                // To move a range downward, set Min first, for the same reason.
                ValidateMinMax(_min, value);
                _max = value;
            }
        }

        private static void ValidateMinMax(int min, int max)
        {
            // Negative bounds are rejected before the order check. For example, (-1, 5) fails as
            // negative, not as out of order.
            if ((min < 0) || (max < 0))
            {
                throw ErrorService.PhysicalRangeMinMaxCannotBeNegative();
            }
            else if (min > max)
            {
                throw ErrorService.PhysicalRangeMinMustBeLessThanMax();
            }
        }

        /// <inheritdoc />
        protected override void WriteElement(XmlWriter writer)
        {
            base.WriteElement(writer);
            writer.WriteElementString("Max", Max.ToString());
            writer.WriteElementString("Min", Min.ToString());
        }

        /// <inheritdoc />
        protected override bool ReadElement(XmlReader reader, ConfigStore configStore)
        {
            switch (reader.Name)
            {
                // The fields are written directly, so values read from XML skip ValidateMinMax,
                // and Max may arrive before Min in any order.
                case "Max":
                    _max = reader.ReadElementContentAsInt();
                    break;
                case "Min":
                    _min = reader.ReadElementContentAsInt();
                    break;
                default:
                    return base.ReadElement(reader, configStore);
            }

            return true;
        }

        /// <inheritdoc />
        protected override string GetDebuggerDisplay()
        {
            return $"{base.GetDebuggerDisplay()}, Min = {Min}, Max = {Max}";
        }
    }
}
