/*
 * An immutable value type that holds a single double count of seconds. Addition and scaling build
 * new spans from the raw seconds. Equals, the == and != operators and GetHashCode all work on that
 * one double, so they always agree.
 */
using System;

namespace Calvarix.Driver
{
    /// <summary>
    /// A span of time held in seconds, used for waveform start times and intervals.
    /// </summary>
    public struct PrecisionTimeSpan : IEquatable<PrecisionTimeSpan>
    {
        private readonly double _seconds;

        /// <summary>
        /// Equal to default(PrecisionTimeSpan), because both hold 0 seconds.
        /// </summary>
        public static readonly PrecisionTimeSpan Zero = new PrecisionTimeSpan(0);

        public PrecisionTimeSpan(double seconds)
        {
            _seconds = seconds;
        }

        public double TotalSeconds
        {
            get { return _seconds; }
        }

        public static PrecisionTimeSpan operator +(PrecisionTimeSpan left, PrecisionTimeSpan right)
        {
            return new PrecisionTimeSpan(left._seconds + right._seconds);
        }

        /// <summary>
        /// Multiplies the seconds directly: for example, an interval of 0.001 s times 5 points
        /// gives 0.005 s.
        /// </summary>
        public static PrecisionTimeSpan operator *(PrecisionTimeSpan span, double factor)
        {
            return new PrecisionTimeSpan(span._seconds * factor);
        }

        public static bool operator ==(PrecisionTimeSpan left, PrecisionTimeSpan right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(PrecisionTimeSpan left, PrecisionTimeSpan right)
        {
            return !left.Equals(right);
        }

        public bool Equals(PrecisionTimeSpan other)
        {
            // This is an exact double comparison: 0.1 s plus 0.2 s is not equal to 0.3 s, and a
            // NaN span is not equal even to itself.
            return _seconds == other._seconds;
        }

        public override bool Equals(object obj)
        {
            return obj is PrecisionTimeSpan && Equals((PrecisionTimeSpan)obj);
        }

        public override int GetHashCode()
        {
            return _seconds.GetHashCode();
        }
    }
}
