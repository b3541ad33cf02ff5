/*
 * Classifies a tournament hand as a big win or a big loss. The sign of AmountWon picks the
 * direction, and IsBigPot then requires a swing beyond 30% of the initial stack either way, or
 * more than 20 big blinds.
 */
using System;
using ZenreVex.DataModel;
using JetBrains.Annotations;

namespace ZenreVex.DataView
{
    public class BigPotPolicyTournaments : IBigPotPolicy
    {
        public bool IsBigWin([NotNull] ReportHandData reportHandData)
        {
            return reportHandData.AmountWon > 0 && IsBigPot(reportHandData);
        }

        public bool IsBigLoss([NotNull] ReportHandData reportHandData)
        {
            return reportHandData.AmountWon < 0 && IsBigPot(reportHandData);
        }

        private bool IsBigPot([NotNull] ReportHandData reportHandData)
        {
            // Because the division is in double, a zero InitialStackSize gives infinity, so any
            // nonzero AmountWon counts as big.
            if (
                ((double) reportHandData.AmountWon / reportHandData.InitialStackSize > 0.3) ||
                Math.Abs(reportHandData.AmountWonInBb) > 20)
            {
                return true;
            }

            return ((double) reportHandData.AmountWon / reportHandData.InitialStackSize < -0.3);
        }
    }
}
