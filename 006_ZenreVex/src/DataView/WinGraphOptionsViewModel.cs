/*
 * Holds the switches of a win graph (which lines are drawn, and the amount units) as bindable
 * properties, filled from a WinGraphOptions. Every setter raises PropertyChanged, even when the
 * value does not change. GetModel copies the current values into a new WinGraphOptions.
 */
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The bindable options of a win graph: which lines it draws and in which units. Every change
    /// raises PropertyChanged; GetModel gives the options as they stand.
    /// </summary>
    public class WinGraphOptionsViewModel : ObservableObject
    {
        private bool isNetWonShown;
        private bool isWonWithoutSdShown;
        private bool isWonAtSdShown;
        private bool isAllinEvShown;
        private AmountUnits amountUnits;

        /// <summary>
        /// No options stored yet (null) shows the net won line in big blinds.
        /// </summary>
        public WinGraphOptionsViewModel(WinGraphOptions options, bool isTourneysGraph, bool isAmountUnitsShown, object parent)
        {
            // Apart from the net won line, the defaults are those of a new WinGraphOptions.
            options = options ?? new WinGraphOptions {IsNetWonShown = true};
            isNetWonShown = options.IsNetWonShown;
            isWonWithoutSdShown = options.IsWonWithoutSdShown;
            isWonAtSdShown = options.IsWonAtSdShown;
            isAllinEvShown = options.IsAllinEvShown;
            amountUnits = options.AmountUnits;
        }

        public bool IsNetWonShown
        {
            get { return isNetWonShown; }
            set { isNetWonShown = value; RaisePropertyChanged(nameof(IsNetWonShown)); }
        }

        public bool IsWonWithoutSdShown
        {
            get { return isWonWithoutSdShown; }
            set { isWonWithoutSdShown = value; RaisePropertyChanged(nameof(IsWonWithoutSdShown)); }
        }

        public bool IsWonAtSdShown
        {
            get { return isWonAtSdShown; }
            set { isWonAtSdShown = value; RaisePropertyChanged(nameof(IsWonAtSdShown)); }
        }

        public bool IsAllinEvShown
        {
            get { return isAllinEvShown; }
            set { isAllinEvShown = value; RaisePropertyChanged(nameof(IsAllinEvShown)); }
        }

        public AmountUnits AmountUnits
        {
            get { return amountUnits; }
            set { amountUnits = value; RaisePropertyChanged(nameof(AmountUnits)); }
        }

        /// <summary>
        /// Each call returns a new object; later changes to this view model do not reach objects
        /// returned earlier.
        /// </summary>
        public WinGraphOptions GetModel()
        {
            return new WinGraphOptions
            {
                IsNetWonShown = IsNetWonShown,
                IsWonWithoutSdShown = IsWonWithoutSdShown,
                IsWonAtSdShown = IsWonAtSdShown,
                IsAllinEvShown = IsAllinEvShown,
                AmountUnits = AmountUnits
            };
        }
    }
}
