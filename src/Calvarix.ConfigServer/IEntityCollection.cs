/*
 * Lets non-generic code enumerate a collection and reach its ConfigStore.
 */
using System.Collections;

namespace Calvarix.ConfigServer
{
	internal interface IEntityCollection : IEnumerable
	{
		ConfigStore ConfigStore { get; }
	}
}
