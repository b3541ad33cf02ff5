/*
 * Plain holder for one drawn preflop diagram cell: its hand ids, a nullable raise flag and its
 * cell number, stored as given.
 */
using System.Collections.Generic;

namespace ZenreVex.DataView
{
    public class PreflopDiagramCellDrawnElement
    {
        public List<int> HandsIds;
        public bool? IsRaiseCell;
        public int CellNmb;

        public PreflopDiagramCellDrawnElement(List<int> handsIds, bool? isRaiseCell, int cellNmb)
        {
            HandsIds = handsIds;
            IsRaiseCell = isRaiseCell;
            CellNmb = cellNmb;
        }
    }
}
