using System;

namespace Calvarix.Driver
{
    /// <summary>
    /// Thrown when a valid point count does not fit in the waveform's capacity.
    /// </summary>
    public class ValidPointCountExceedsCapacityException : Exception
    {
        public ValidPointCountExceedsCapacityException(string validPointCount, string capacity)
            : base("The valid point count " + validPointCount + " exceeds the capacity " + capacity + ".")
        {
        }
    }
}
