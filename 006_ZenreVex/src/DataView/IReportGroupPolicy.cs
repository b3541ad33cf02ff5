using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Puts a hand into the row of a report (a position, a room, a stack size ...).
    /// </summary>
    public interface IReportGroupPolicy
    {
        object GetGroup(ReportHandData reportHandData);
    }
}
