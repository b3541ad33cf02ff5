using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// View model of a dialog that ends with a result of type T or is cancelled.
    /// </summary>
    public interface IDialogViewModel<T>
    {
        event Action DialogSuccess;

        event Action DialogCanceled;

        T DialogResult { get; }
    }
}
