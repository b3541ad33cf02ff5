/*
 * Factory that returns a new PMHandLiveActionConverter for SCGameRoomStateChange packets on every
 * Create call. Each converter shares the single PokerMasterSessionService passed to the
 * constructor, so no converter object is reused across calls.
 */
using System.Runtime.CompilerServices;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using JalriVo.LiveActions;

namespace CalsaLia.PokerMasterCore
{
	public class PMHandLiveActionConverterFactory : IHandLiveActionConverterFactory<SCGameRoomStateChange>
	{
		readonly PokerMasterSessionService sessionService;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PMHandLiveActionConverterFactory(PokerMasterSessionService sessionService)
		{
			this.sessionService = sessionService;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IHandLiveActionConveter<SCGameRoomStateChange> Create()
		{
			return new PMHandLiveActionConverter(sessionService);
		}
	}
}
