using System.Collections.Generic;
using System.Windows;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// A replayer look (table, cards and chips), named by its folder under the replayer profiles
    /// folder, e.g. "\Nova [PS]".
    /// </summary>
    public class ReplayerProfile
    {
        public string RootDir { get; set; }

        public List<ReplayerChip> Chips { get; set; } = new List<ReplayerChip>();

        public int MaxChipHeapsInPot { get; set; }

        public int MaxChipHeapsInBet { get; set; }

        public int MaxChipsInHeap { get; set; }

        /// <summary>
        /// Sizes and points below are fractions of the replayer size.
        /// </summary>
        public double BoardCardWidth { get; set; }

        public double ChipWidth { get; set; }

        public double ColorMarkerWidth { get; set; }

        public Point BoardTopLeftCorner { get; set; }

        public Point PotTopLeftCorner { get; set; }

        public Point PotChipsStartPoint { get; set; }
    }
}
