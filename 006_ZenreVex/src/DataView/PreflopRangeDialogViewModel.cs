using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The preflop range of a report filter being edited: one flag per cell of the 13x13 grid of
    /// starting hands, row by row. The edit works on a copy; GetModel hands out a new array.
    /// </summary>
    public class PreflopRangeDialogViewModel : ViewModelBase<bool[]>
    {
        private bool[] _cells;

        public PreflopRangeDialogViewModel(bool[] model) : base(model)
        {
        }

        public bool[] Cells
        {
            get { return _cells; }
            set
            {
                _cells = value;
                RaisePropertyChanged(nameof(Cells));
            }
        }

        public override void SetModel(bool[] model)
        {
            Cells = (bool[])model.Clone();
        }

        public override bool[] GetModel(bool[] model)
        {
            return (bool[])Cells.Clone();
        }
    }
}
