/*
 * Holds plain integer totals for one dated graph interval: hand count, amounts won overall, with
 * and without SD, and all-in EV, each also counted in BB.
 */
using System;

namespace ZenreVex.DataModel
{
    public class GraphIntervalData
    {
        public DateTime Date;

        public int HandsCount { get; set; }
        public int AmountWon { get; set; }
        public int AmountWonWithoutSD { get; set; }
        public int AmountWonOnSD { get; set; }
        public int AllInEv { get; set; }

        public int AmountWonInBB { get; set; }
        public int AmountWonWithoutSDInBB { get; set; }
        public int AmountWonOnSDInBB { get; set; }
        public int AllInEvInBB { get; set; }
    }
}
