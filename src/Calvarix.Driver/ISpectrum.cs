/*
 * Describes a frequency-domain data set indexed by long. It has the same shape as IWaveform, but
 * is framed by start and stop frequencies and a read-only FrequencyStep instead of times. It
 * carries the same Capacity, valid-point window, Scale and Offset, scaled reads and PutElements
 * writes. Its Configure overloads leave out the trigger time, the valid point count, or both.
 */
namespace Calvarix.Driver
{
    public interface ISpectrum<T>
    {
        T this[long index] { get; set; }
        long Capacity { get; set; }
        void Configure(double startFrequency, double stopFrequency, PrecisionDateTime triggerTime, long validPointCount);
        void Configure(double startFrequency, double stopFrequency, PrecisionDateTime triggerTime);
        void Configure(double startFrequency, double stopFrequency, long validPointCount);
        void Configure(double startFrequency, double stopFrequency);
        bool ContainsInvalidElement { get; set; }
        bool ContainsOutOfRangeElement { get; set; }
        long FirstValidPoint { get; set; }
        double FrequencyStep { get; }
        T[] GetAllElements();
        T[] GetElements(long index, long count);
        double GetScaled(long index);
        double[] GetScaled(long index, long count);
        double Offset { get; set; }
        void PutElements(T[] data); // allocates a Data array based on the size of the provided array
        void PutElements(long index, T[] data);
        double Scale { get; set; }
        double StartFrequency { get; }
        double StopFrequency { get; }
        PrecisionDateTime TriggerTime { set; get; }
        long ValidPointCount { get; set; }

    }
}
