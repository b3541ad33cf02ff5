using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common;

public class CriticalErrorDialogViewModel : ObservableObject
{
    #region Fields

    private string errorTitle;

    private string stackTrace;
    private bool isCopied;

    #endregion

    /// <summary>
    /// The title is the exception's message; the text to copy is the whole exception, inner ones
    /// and stack traces included.
    /// </summary>
    public CriticalErrorDialogViewModel(System.Exception exception)
    {
        errorTitle = exception.Message;
        stackTrace = exception.ToString();
    }

    #region Properties

    public string ErrorTitle
    {
        get => errorTitle;
	    set => errorTitle = value;
    }

    public string StackTrace
    {
        get => stackTrace;
	    set => stackTrace = value;
    }

    /// <summary>
    /// A new command is built on each read. Copying sets IsCopied, and that raises change
    /// notification so the view can show the copied state.
    /// </summary>
    public ICommand CopyCommand => new RelayCommand(() =>
    {
        Clipboard.SetText(StackTrace);
        IsCopied = true;
    });

    public bool IsCopied
    {
        get => isCopied;
	    set
        {
            isCopied = value;
            RaisePropertyChanged(nameof(IsCopied));
        }
    }

    #endregion
}
