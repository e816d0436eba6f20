using System;

namespace Calvarix.Driver
{
    /// <summary>
    /// This generic interface represents a waveform of a generic type where T is the generic parameter
    /// It contains useful methods for configuring the waveform.
    /// This is often used when acquiring data from an instrument as well as when sending data to an instrument.
    /// </summary>
    public interface IWaveform<T>
    {
        /// <summary>
        /// Indexes into the whole array, not relative to FirstValidPoint.
        /// </summary>
        T this[long index] { get; set; }
        long Capacity { get; set; }
        /// <summary>
        /// Overloads without validPointCount leave the existing count unchanged. Overloads without
        /// triggerTime set no trigger time.
        /// </summary>
        void Configure(PrecisionTimeSpan startTime, PrecisionTimeSpan intervalPerPoint, long validPointCount, PrecisionDateTime triggerTime);
        void Configure(PrecisionTimeSpan startTime, PrecisionTimeSpan intervalPerPoint, PrecisionDateTime triggerTime);
        void Configure(PrecisionTimeSpan startTime, PrecisionTimeSpan intervalPerPoint, long validPointCount);
        void Configure(PrecisionTimeSpan startTime, PrecisionTimeSpan intervalPerPoint);
        void Configure(PrecisionTimeSpan intervalPerPoint, long validPointCount);
        void Configure(PrecisionTimeSpan intervalPerPoint);

        /// <summary>
        /// Both flags are read-only in practice; Waveform throws on set.
        /// </summary>
        bool ContainsInvalidElement { get; set; }
        bool ContainsOutOfRangeElement { get; set; }

        PrecisionTimeSpan EndTime { get; }

        long FirstValidPoint { get; set; }
        T[] GetAllElements();
        T[] GetElements(long index, long count);
        double GetScaled(long index);
        double[] GetScaled(long index, long count);
        PrecisionTimeSpan IntervalPerPoint { get; }
        double Offset { get; set; }
        void PutElements(T[] data); // allocates a Data array based on the size of the provided array
        void PutElements(long index, T[] data);
        /// <summary>
        /// Copies segment.Count items from segment.Offset, growing Capacity when needed.
        /// </summary>
        void PutElements(long index, ArraySegment<T> segment );
        double Scale { get; set; }
        PrecisionTimeSpan StartTime { get; }
        /// <summary>
        /// Duration from the first to the last valid point, (ValidPointCount - 1) times
        /// IntervalPerPoint.
        /// </summary>
        PrecisionTimeSpan TotalTime { get; }
        PrecisionDateTime TriggerTime { get; set; }
        long ValidPointCount { get; set; }
    }
}
