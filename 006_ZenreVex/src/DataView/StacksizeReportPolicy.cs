using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Groups a hand by the player's starting stack in big blinds: under 10, 10-20, 20-40, 40-60,
    /// 60-100 and 100 or more.
    /// </summary>
    public class StacksizeReportPolicy : IReportGroupPolicy
    {
        private static readonly Range[] Groups =
        {
            new Range(0, 10), new Range(10, 20), new Range(20, 40), new Range(40, 60), new Range(60, 100), new Range(100)
        };

        public object GetGroup(ReportHandData reportHandData)
        {
            double stackInBb = (double)reportHandData.InitialStackSize / reportHandData.BBAmount;
            return Groups.FirstOrDefault(x => stackInBb < x.Right) ?? Groups.Last();
        }
    }
}
