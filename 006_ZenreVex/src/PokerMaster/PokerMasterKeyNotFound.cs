/*
 * Prism event type with an object payload; it adds no members of its own.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.PokerMaster
{
	public class PokerMasterKeyNotFound : CompositePresentationEvent<object>
	{
	}
}
