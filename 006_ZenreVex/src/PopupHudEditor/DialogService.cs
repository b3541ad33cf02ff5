/*
 * Shows a view model inside a modal window and returns the view model's result only when the view
 * model signalled success. ShowOkCancelDialog wraps a ViewModelBase in an OkCancelDialogViewModel
 * and, if no view is given, builds a default OkCancelDialogView before delegating to ShowDialog.
 * ShowDialog subscribes to the view model's success and cancel events. Each handler records the
 * outcome in the attached DialogResult property on the window and then closes it. After the modal
 * loop returns, that property is read back.
 */
using Common;
using ZenreVex.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    public class DialogService
    {
        #region DialogResult DependencyProperty
        // DialogResult property (type:Nullable<bool>,default value:<null>)
        public static readonly DependencyProperty DialogResultProperty = DependencyProperty.RegisterAttached(
            "DialogResult",
            typeof(bool?),
            typeof(DialogService),
            new PropertyMetadata((PropertyChangedCallback)null));

        public static bool? GetDialogResult(DependencyObject obj)
        {
            return (bool?)obj.GetValue(DialogResultProperty);
        }

        public static void SetDialogResult(DependencyObject obj, bool? value)
        {
            obj.SetValue(DialogResultProperty, value);
        }
        #endregion

        public T ShowOkCancelDialog<T>(ViewModelBase<T> vm, FrameworkElement view = null, Action<Window> applyWndStyle = null) where T : class
        {
            var viewModel = new OkCancelDialogViewModel<T>(vm);
            // The default view's inner ContentControl shows the original vm, while the OkCancel
            // wrapper is what gets passed on as the dialog's view model.
            return ShowDialog(viewModel, view ?? new OkCancelDialogView(new ContentControl() { Content = vm }), applyWndStyle);
        }

        /// <summary>
        /// Shows the dialog with view model.
        /// </summary>
        /// <returns>Null if the dialog was not confirmed</returns>
        public T ShowDialog<T>(IDialogViewModel<T> viewModel,FrameworkElement view, Action<Window> applyWndStyle = null) where T : class
        {
            // Only OkCancel view models get a default view here; any other view model needs a
            // non-null view, because the next check dereferences it.
            if (viewModel is OkCancelDialogViewModel<T> && view == null)
            {

                view = new OkCancelDialogView(new ContentControl() { Content = viewModel });

            }

            // A DataContext the caller already set on the view is kept.
            if (view.DataContext == null)
            {
                view.DataContext = viewModel;
            }

            var wnd = new Window()
            {
                Content = view,
                // define window style
                Style = (Application.Current.FindResource("WindowDialogStyle") as Style),
                ShowInTaskbar = false,
                Topmost = true
            };

            wnd.SetOpenInCenterMouse().ToMoveWindowByLeftMouse(true);

            // The caller's hook runs after the default style and positioning, so it can override
            // them.
            applyWndStyle?.Invoke(wnd);

            // The outcome is stored on the window before closing. A window closed any other way
            // leaves the property null, which counts as not confirmed.
            viewModel.DialogCanceled += () => { SetDialogResult(wnd, false); wnd.Close(); };
            viewModel.DialogSuccess += () => { SetDialogResult(wnd, true); wnd.Close(); };

            wnd.ShowDialog();

            bool? dialogResult = GetDialogResult(wnd);

            // Both null and false lead to a null return.
            if (dialogResult ?? false)
            {
                return viewModel.DialogResult;
            }
            else
            {
                return null;
            }
        }
    }
}
