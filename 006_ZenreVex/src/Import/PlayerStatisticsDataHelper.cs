/*
 * Applies a player's per-filter check results to their statistics, creating each filter's stat
 * entry under the hand's game type option when missing.
 */
using ZenreVex.DataModel;

namespace ZenreVex.Import
{
	public class PlayerStatisticsDataHelper
	{
		public static void SaveCheckData(PlayerStatisticsData psd, PlayerCheckData playerCheckData)
		{
			foreach (var filterRecord in playerCheckData.FilterDatas)
			{
				var filterStatData = psd.GetFilterStatDataOrCreate(filterRecord.Key, filterRecord.Value.Hand.GameTypeOption.Id);

				psd.UpdateFilterStat(filterStatData, filterRecord.Value);
			}
		}
	}
}
