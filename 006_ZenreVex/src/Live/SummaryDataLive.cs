/*
 * Per-hand summary amounts: each participant's total investment, bet amounts, and the uncalled bet
 * with its set number.
 */
using ZenreVex.ParseAndProcess.Helpers;
using System.Linq;

namespace ZenreVex.Live
{
    public class SummaryDataLive
    {
        private double[] _investments;
        private double[] _betAmounts;
        private double _uncalledBet;
        private int _uncalledBetSetNmb;

        public double[] Investments { get { return _investments; } set { _investments = value; } }
        public double[] BetAmounts { get { return _betAmounts; } set { _betAmounts = value; } }

        public double UncalledBet { get { return _uncalledBet; } set { _uncalledBet = value; } }
        public int UncalledBetSetNmb { get { return _uncalledBetSetNmb; } set { _uncalledBetSetNmb = value; } }


        /// <summary>
        /// The pot after returning the uncalled bet. Investments {10, 30, 30} with UncalledBet 20
        /// gives 50. Investments must be set before this is read.
        /// </summary>
        public double FinalPot => Investments.Sum() - UncalledBet;


    }
}
