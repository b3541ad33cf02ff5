/*
 * Tracks how preflop hands spread over the grid: PreflopDiagramData keeps one
 * PreflopDiagramCellData per cell, each with a hand count and the ids of the hands that fell
 * there, plus a running total. AddHand maps the pocket cards to a cell number, creates that cell
 * on first use and records the hand id. Both classes are protobuf contracts, and the counts stay
 * in step with the id lists only when hands are added through AddHand.
 */
namespace ZenreVex.DataModel
{
    #region

    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using global::ZenreVex.Database;
    using global::ZenreVex.DataView.HandList;
    using global::ZenreVex.Model;
    using global::ZenreVex.Poker;

    using ProtoBuf;

    #endregion

    [ProtoContract]
    public class PreflopDiagramCellData
    {
        [ProtoMember(1)]
        public int CellNmb { get; set; }

        [ProtoMember(2)]
        public int HandsCount { get; set; }

        [ProtoMember(3)]
        public List<int> ListAvailableHandsId { get; set; }
    }

    [ProtoContract]
    public class PreflopDiagramData
    {
        [ProtoMember(1)]
        public List<PreflopDiagramCellData> ListCellData { get; set; }

        [ProtoMember(2)]
        public int TotalHands { get; set; }

        #region Public Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEmpty()
        {
            // Emptiness is judged by the running total, not by the cell list, so an object with
            // cells but a zero total reads as empty.
            return this.TotalHands == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddHand(PocketCardsHoldem cards, int handId, bool insert)
        {
            var cellNmb = cards.GetPreflopCellNmb();

            // ListCellData must already be non-null, and SingleOrDefault throws if two cells share
            // a cell number.
            var cellData = this.ListCellData.SingleOrDefault(d => d.CellNmb == cellNmb);

            if (cellData == null)
            {
                // ListAvailableHandsId is set here, so it is ready for the Contains
                // check that follows.
                cellData = new PreflopDiagramCellData() { CellNmb = cellNmb, ListAvailableHandsId = new List<int>() };
                this.ListCellData.Add(cellData);
            }

            // Duplicates are checked only within the hand's own cell.
            if (!cellData.ListAvailableHandsId.Contains(handId))
            {
                if (!insert)
                {
                    cellData.ListAvailableHandsId.Add(handId);
                }
                else
                {
                    // With insert set, the hand goes to the front of its cell's list instead of
                    // the end.
                    cellData.ListAvailableHandsId.Insert(0, handId);
                }
            }
            else
            {
                global::Common.Logger.Main.LogError("trying to add duplicate hand into PreflopDiagramData");
                // Throwing before the increments below leaves HandsCount and TotalHands unchanged
                // for the rejected hand.
                throw new System.DuplicateWaitObjectException();
            }

            // Both counters rise once for each accepted hand, keeping TotalHands equal to the sum
            // of the cell counts.
            cellData.HandsCount++;

            this.TotalHands++;
        }

        #endregion
    }
}
