/*
 * Payload of PsdChanged: the player key, game type and option, the ids of the filters that
 * changed, and the statistics, check data and hand involved.
 */
using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class PsdChangedEventArgs
	{
		public PlayerAliasKey PlayerAliasKey;

		public GameType GameType;

		public GameTypeOption GameTypeOption;

		public List<int> ChangedFiltersIds;

		public PlayerStatisticsData Psd;

		public PlayerCheckData PlayerCheckData;

		public Hand Hand;
	}
}
