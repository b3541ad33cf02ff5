/*
 * A content control that rebuilds its content when the Data dependency property changes, turning
 * Data and Context into a visual tree through MainPopupLogical and ManualTreeHelper. The static
 * change callback forwards to the instance OnDataChaged. That method builds at once if the control
 * is loaded, or else defers the build to a Loaded handler. Changing Context alone triggers no
 * rebuild, since its metadata registers no callback.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class StatisticsViewDataContainer : ContentControl
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register
        (
            nameof(Data),
            typeof(StatisticsViewData),
            typeof(StatisticsViewDataContainer),
            new PropertyMetadata
            (
                null,
                OnDataChaged
            )
        );

        public static readonly DependencyProperty ContextProperty = DependencyProperty.Register
        (
            nameof(Context),
            typeof(StatisticsViewContext),
            typeof(StatisticsViewDataContainer),
            new PropertyMetadata
            (
                (PropertyChangedCallback) null
            )
        );

        public StatisticsViewData Data
        {
            get => (StatisticsViewData) GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        public StatisticsViewContext Context
        {
            get => (StatisticsViewContext) GetValue(ContextProperty);
            set => SetValue(ContextProperty, value);
        }

        public void OnDataChaged(DependencyPropertyChangedEventArgs e)
        {
            if (IsLoaded == true)
            {
                BuildVisual();
            }
            else
            {
                Loaded += FndBuildLoadedVisual;
            }
        }

        void FndBuildLoadedVisual(object sender, RoutedEventArgs e)
        {
            // The handler removes itself so the deferred build runs on the next Loaded event, not
            // again on every later reload of the control.
            Loaded -= FndBuildLoadedVisual;

            BuildVisual();
        }

        void BuildVisual()
        {
            // A null Data or Context returns early and leaves any content built earlier in place.
            if (Data == null)
            {
                return;
            }

            if (Context == null)
            {
                return;
            }

            // Without a popup profile, a plain placeholder text replaces whatever content was
            // there.
            if (Context.PopupProfile == null)
            {
                Content = new TextBlock
                {
                    Text = "No Popup Profile"
                };

                return;
            }

            var logical = new MainPopupLogical(Data, Context, Context.PopupProfile);

            Content = ManualTreeHelper.BuildVisualTree(null, logical, null);
        }

        static void OnDataChaged(
            DependencyObject  d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = (StatisticsViewDataContainer) d;

            control.OnDataChaged(e);
        }
    }
}
