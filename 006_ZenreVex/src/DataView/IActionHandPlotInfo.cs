using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One entry of a street's actions in a hand plot: a single action or a run of folds.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(1, typeof(MultipleFoldsActionHandPlotInfo))]
    [ProtoInclude(2, typeof(SingleActionHandPlotInfo))]
    public interface IActionHandPlotInfo
    {
    }
}
