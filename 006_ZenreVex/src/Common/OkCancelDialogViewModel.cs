using System;
using System.ComponentModel;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// An OK/Cancel dialog around an editing view model: OK takes the edited model as the result
    /// and raises DialogSuccess, Cancel raises DialogCanceled. A view model that reports its
    /// errors (IDataErrorInfo) can be confirmed only without one.
    /// </summary>
    public class OkCancelDialogViewModel<T> : ObservableObject, IDialogViewModel<T>
    {
        private readonly ViewModelBase<T> content;

        public event Action DialogSuccess = delegate { };

        public event Action DialogCanceled = delegate { };

        public OkCancelDialogViewModel(ViewModelBase<T> content)
        {
            this.content = content;
            OkCommand = new RelayCommand(OnOk, () => !(content is IDataErrorInfo errorInfo) || errorInfo.Error == null);
            CancelCommand = new RelayCommand(() => DialogCanceled());
        }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        public T DialogResult { get; private set; }

        private void OnOk()
        {
            DialogResult = content.GetModel();
            DialogSuccess();
        }
    }
}
