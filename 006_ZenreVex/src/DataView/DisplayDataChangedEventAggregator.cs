/*
 * Narrows the generic player-data aggregator to display data keyed by player alone. Subscribe and
 * Publish both pass 0 and a null GameType, so both sides use the same key values.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;
using System;

namespace ZenreVex.DataView
{
	public class DisplayDataChangedEventAggregator : PlayerDataEventAggregator<PlayerDynamicDisplayData>
	{
		public void Subscribe(NicknameRoom player, Action<PlayerDynamicDisplayData> action)
		{
			this.Subscribe(0, player, (GameType)null, action);
		}

		public void Publish(PlayerDynamicDisplayData playerDynamicDisplayData)
		{
			this.OnDataChanged(playerDynamicDisplayData.Player, 0, (GameType)null, playerDynamicDisplayData);
		}
	}
}
