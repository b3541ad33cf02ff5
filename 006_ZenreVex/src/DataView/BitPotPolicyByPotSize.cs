/*
 * Classifies a hand as a big win or loss by its result in big blinds alone. The sign of AmountWon
 * picks the direction.
 */
using System;
using ZenreVex.DataModel;
using JetBrains.Annotations;

namespace ZenreVex.DataView
{
    public class BitPotPolicyByPotSize : IBigPotPolicy
    {

        public bool IsBigWin([NotNull] ReportHandData reportHandData)
        {
            return reportHandData.AmountWon > 0 &&
                   IsBigPot(reportHandData);
        }

        public bool IsBigLoss([NotNull] ReportHandData reportHandData)
        {
            return reportHandData.AmountWon < 0 &&
                   IsBigPot(reportHandData);
        }

        private bool IsBigPot([NotNull] ReportHandData reportHandData)
        {
            var potSize = Math.Abs(reportHandData.AmountWonInBb);
            // For example, a loss of 8 big blinds counts as big in a limit game but not otherwise,
            // where more than 20 is needed.
            return reportHandData.IsLimit ? potSize > 5 : potSize > 20;
        }
    }
}
