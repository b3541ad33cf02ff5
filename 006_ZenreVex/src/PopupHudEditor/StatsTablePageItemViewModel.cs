/*
 * Moves and resizes a stats-table page item, turning any size change into a padding change for
 * every cell whose content is not a postflop diagram. CanShift checks that this change keeps each
 * such cell's padding positive, and Shift applies it, records the inverse move for undo and rounds
 * the position.
 */
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTablePageItemViewModel : StatPageItemViewModel
    {
        private readonly StatsTableViewModel _statsTable;
        private readonly UndoRedoManager _actionManager;
        private UndoTransaction _undoTran;

        public StatsTablePageItemViewModel(ZenreVex.Model.StatPageItem model, StatsTableViewModel statsTable, UndoRedoManager undoRedoManager, object parent)
            : base(model, statsTable, undoRedoManager, parent)
        {
            _statsTable = statsTable;
            _actionManager = undoRedoManager;
        }

        public override bool CanShift(DeltaSize delta)
        {
            // A pure move changes no padding, so it is always allowed without checking the cells.
            if (delta.Width.IsAlmostZero(1e-5) && delta.Height.IsAlmostZero(1e-5))
                return true;

            var deltaPadding = ClacPadding(delta, _statsTable.ColumnsCount, _statsTable.RowsCount);

            return _statsTable.Cells.Where(x => !(x.Content is PostflopDiagramCellContentViewModel)).All(x => x.Padding.Shift(deltaPadding).IsPositive());
        }

        public override void Shift(DeltaSize delta)
        {
            // The undo entry is pushed before any state changes and calls Shift with the negated
            // delta, so undoing reverses both the move and the padding change.
            _actionManager.Push(x => x.Shift(delta.GetMultiplied(-1)), this, "");
            Bounds.X += delta.X;
            Bounds.Y += delta.Y;
            if (!delta.Width.IsAlmostZero(1e-5) || !delta.Height.IsAlmostZero(1e-5))
            {
                var deltaPadding = ClacPadding(delta, _statsTable.ColumnsCount, _statsTable.RowsCount);
                _statsTable.Cells.Where(x => !(x.Content is PostflopDiagramCellContentViewModel)).ForEach(x => { x.Padding = x.Padding.Shift(deltaPadding); });

                // A NaN width or height is left as NaN; only an explicit size grows by the delta.
                if (!double.IsNaN(Bounds.Width))
                    Bounds.Width += delta.Width;
                if (!double.IsNaN(Bounds.Height))
                    Bounds.Height += delta.Height;
            }

            Bounds.X = Bounds.X.Rounded();
            Bounds.Y = Bounds.Y.Rounded();
        }

        private Thickness ClacPadding(DeltaSize delta, int columns, int rows)
        {
            Thickness padding = new Thickness();
            if (!delta.Width.IsAlmostZero(1e-5))
            {
                // When X is unchanged the item grew on its right edge, so the right side takes the
                // width change; otherwise the item was resized from its left edge and the left
                // side takes it. For example, width +10 with X unchanged gives right = 10.
                if (delta.X.IsAlmostZero(1e-5))
                    padding = padding.Shift(0, 0, delta.Width, 0);
                else
                    padding = padding.Shift(delta.Width, 0, 0, 0);
            }

            if (!delta.Height.IsAlmostZero(1e-5))
            {
                if (delta.Y.IsAlmostZero(1e-5))
                    padding = padding.Shift(0, 0, 0, delta.Height);
                else
                    padding = padding.Shift(0, delta.Height, 0, 0);
            }

            // Divide takes the column count for the left and right sides and the row count for the
            // top and bottom sides, in Thickness order.
            return padding.Divide(columns, rows, columns, rows);
        }
    }
}
