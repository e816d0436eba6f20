using System;

namespace Calvarix.Driver
{
    /// <summary>
    /// A point in time, such as a waveform's trigger time; NotATime stands for no time at all.
    /// </summary>
    public struct PrecisionDateTime : IEquatable<PrecisionDateTime>
    {
        /// <summary>
        /// Null only for NotATime, which is also the default value.
        /// </summary>
        private readonly DateTime? _time;

        public static readonly PrecisionDateTime NotATime = new PrecisionDateTime();

        public PrecisionDateTime(DateTime time)
        {
            _time = time;
        }

        public bool Equals(PrecisionDateTime other)
        {
            return _time == other._time;
        }

        public override bool Equals(object obj)
        {
            return obj is PrecisionDateTime && Equals((PrecisionDateTime)obj);
        }

        public override int GetHashCode()
        {
            return _time.GetHashCode();
        }
    }
}
