/*
 * Gives a repeated capability the Name its collection indexer matches.
 */
namespace Calvarix.Driver
{
    public interface ICalvarixRepeatedCapabilityIdentification
    {
        string Name { get; }

    }
}
