using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Decides which hands count as the biggest wins and losses.
    /// </summary>
    public interface IBigPotPolicy
    {
        bool IsBigWin(ReportHandData reportHandData);

        bool IsBigLoss(ReportHandData reportHandData);
    }
}
