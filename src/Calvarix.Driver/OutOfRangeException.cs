using System;

namespace Calvarix.Driver
{
    /// <summary>
    /// Thrown when a value set on a waveform is outside its allowed range.
    /// </summary>
    public class OutOfRangeException : Exception
    {
        public OutOfRangeException(string message)
            : base(message)
        {
        }
    }
}
