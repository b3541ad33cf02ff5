using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Shows its content and, once loaded into the visual tree, starts loading the content's data
    /// through IRequireLoad (the first time only).
    /// </summary>
    public class LoadingControl : ContentControl
    {
        private bool isLoadStarted;

        public IRequireLoad IRequireLoad { get; set; }

        public LoadingControl()
        {
            Loaded += OnLoaded;
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (isLoadStarted || IRequireLoad == null)
                return;
            isLoadStarted = true;
            await IRequireLoad.LoadAsync();
        }
    }
}
