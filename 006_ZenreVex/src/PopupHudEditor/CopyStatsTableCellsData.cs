/*
 * Plain carrier that bundles a list of cells with a cut flag, the table view model they came from,
 * and a starting column and row; the constructor copies its five arguments into public fields
 * unchanged.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class CopyStatsTableCellsData
    {
        public List<StatsTableCell> Cells;

        public bool ToCut;

        public StatsTableViewModel ParentTable;

        public int InitialColumnInParentTable;

        public int InitialRowInParentTable;

        public CopyStatsTableCellsData(List<StatsTableCell> cells, bool toCut, StatsTableViewModel parentTable, int initialColumn, int initialRow)
        {
            Cells = cells;
            ToCut = toCut;
            ParentTable = parentTable;
            InitialColumnInParentTable = initialColumn;
            InitialRowInParentTable = initialRow;
        }
    }
}
