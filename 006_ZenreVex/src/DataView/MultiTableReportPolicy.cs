using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Groups a hand by the number of tables played at the time: the tables whose last hand was
    /// less than HandsFlowHelper.MaxHandInterval before it, at least one. The hands must come in
    /// date order.
    /// </summary>
    public class MultiTableReportPolicy : IReportGroupPolicy
    {
        private readonly Dictionary<int, DateTime> lastHandDateByTable = new Dictionary<int, DateTime>();

        public object GetGroup(ReportHandData reportHandData)
        {
            lastHandDateByTable.AddOrSet(reportHandData.TableNameMask, reportHandData.Date);
            return Math.Max(1, lastHandDateByTable.Values.Count(x => reportHandData.Date - x < HandsFlowHelper.MaxHandInterval));
        }
    }
}
