using System;

namespace Calvarix.Driver
{
    /// <summary>
    /// Thrown when a waveform is made for a data type other than byte, sbyte, short, int, long,
    /// float or double.
    /// </summary>
    public class InvalidWaveformDataTypeException : Exception
    {
        public InvalidWaveformDataTypeException()
            : base("The waveform data type must be byte, sbyte, short, int, long, float or double.")
        {
        }
    }
}
