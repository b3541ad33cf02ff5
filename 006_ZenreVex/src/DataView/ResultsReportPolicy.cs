/*
 * Groups each report hand under the game type that ReportGameType.FromReportHandData returns for
 * it.
 */
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class ResultsReportPolicy : IReportGroupPolicy
    {
        #region IReportGroupPolicy Members

        public object GetGroup(ReportHandData reportHandData)
        {
            return ReportGameType.FromReportHandData(reportHandData);
        }

        #endregion
    }
}
