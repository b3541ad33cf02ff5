/*
 * A serializable stat cell that is never treated as default and asks for the stats matching its
 * action type when importing.
 */
using ZenreVex.Model.Interfaces;
using ZenreVex.Poker;
using System.Collections.Generic;

namespace ZenreVex.Model
{
	[ProtoBuf.ProtoContract()]
	public class BlindsVsStealCellContent : StatCellContent, IHasRequiredStatsToImport
	{
		/// <summary>
		/// Stored as protobuf field 1 and passed straight to the stats lookup.
		/// </summary>
		[ProtoBuf.ProtoMember(1)]
		public ActionTypes ActionType {get; set;}

		public override bool IsDefault()
		{
			return false;
		}

		public IEnumerable<RequiredStats> GetRequiredStatsToImport()
		{
			return RequiredStatsHelper.GetBlindsVsStealStats(ActionType);
		}
	}
}
