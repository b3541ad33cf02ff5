/*
 * Dialog view model for entering a hand history. The OK and Cancel commands only raise
 * DialogSuccess or DialogCanceled, and after success the caller reads DialogResult, which is the
 * current text.
 */
using System;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Asks for a hand history text; OK gives the text, Cancel gives nothing.
    /// </summary>
    public class HandHistoryDialogViewModel : ObservableObject, IDialogViewModel<string>
    {
        private string handHistory;

        /// <summary>
        /// Starting both events with an empty delegate lets the commands raise them without a null
        /// check when nobody has subscribed.
        /// </summary>
        public event Action DialogSuccess = delegate { };

        public event Action DialogCanceled = delegate { };

        public HandHistoryDialogViewModel()
        {
            OkCommand = new RelayCommand(() => DialogSuccess());
            CancelCommand = new RelayCommand(() => DialogCanceled());
        }

        public string HandHistory
        {
            get { return handHistory; }
            set
            {
                handHistory = value;
                RaisePropertyChanged("HandHistory");
            }
        }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        public string DialogResult => HandHistory;
    }
}
