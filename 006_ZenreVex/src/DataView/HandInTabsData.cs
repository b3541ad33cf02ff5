/*
 * Holds one row of a hands grid: the hand's view properties together with the hero name and the
 * NetWon and EvNetWon amounts shown beside it.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class HandInTabsData
    {
        private HandViewProps _handViewProps;
        private double _netWon;
        private double _evNetWon;
        private string _heroname;

        public HandViewProps HandViewProps
        {
            get => _handViewProps;
            set => _handViewProps = value;
        }

        /// <summary>
        /// Reads through HandViewProps, so it throws a NullReferenceException until that property
        /// has been set.
        /// </summary>
        public Hand Hand => HandViewProps.Hand;

        public double NetWon
        {
            get => _netWon;
            set => _netWon = value;
        }

        public double EvNetWon
        {
            get => _evNetWon;
            set => _evNetWon = value;
        }

        public string Heroname
        {
            get => _heroname;
            set => _heroname = value;
        }
    }
}
