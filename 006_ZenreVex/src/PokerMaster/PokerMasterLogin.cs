/*
 * Prism event type with an object payload; it declares no members beyond its base.
 */
using CalsaLia.PokerMasterCore.Packets;
using Microsoft.Practices.Prism.Events;
using CalsaLia.PokerMasterCore;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.PokerMaster
{
	public class PokerMasterLogin : CompositePresentationEvent<object>
	{
	}
}
