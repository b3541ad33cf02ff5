/*
 * Groups report hand data by its room.
 */
using ZenreVex.DataModel;


namespace ZenreVex.DataView
{
	public class RoomsReportPolicy : IReportGroupPolicy
	{
		#region Public Methods

		public object GetGroup(ReportHandData reportHandData)
		{
			return reportHandData.Room;
		}

		#endregion
	}
}
