/*
 * Extends ISpectrum with read and write access to its backing array.
 */
namespace Calvarix.Driver
{
    public interface IMemorySpectrum<T> : ISpectrum<T>
    {
        T[] Data { set; get; }
	}
}
