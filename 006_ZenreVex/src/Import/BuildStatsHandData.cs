using System.Collections.Generic;
using ZenreVex.DataModel;

namespace ZenreVex.Import
{
	/// <summary>
	/// What one hand adds to the statistics: the filters each player hit.
	/// </summary>
	public class BuildStatsHandData
	{
		public List<PlayerCheckData> PlayerDatas = new List<PlayerCheckData>();
	}
}
