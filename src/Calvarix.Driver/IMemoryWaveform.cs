/*
 * Adds a settable backing array to IWaveform; Waveform<T> implements it.
 */
namespace Calvarix.Driver
{
    public interface IMemoryWaveform<T> : IWaveform<T>
    {
        T[] Data { set; get; }
    }
}
