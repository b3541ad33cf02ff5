/*
 * Shows a live preview of one postflop diagram cell built from the current view-model options, and
 * lays out the settings view around it. The preview rebuilds its content when its DataContext
 * changes and again on every PropertyChanged from that view model. The settings view binds a
 * checkbox and three number boxes to the view model by property name, and the preview takes the
 * same inherited DataContext.
 */
namespace ZenreVex.Config.Postflop_Diagram
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using global::Common;
    using ZenreVex.Common;
    using ZenreVex.PopupHudEditor;

    public class ConfigPostflopDiagramPreviewView : ContentControl
    {
        /// <summary>
        /// Casts DataContext again on every call, so it always uses the current view model.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private ConfigPostflopDiagramViewModel ViewModel() { return DataContext.Cast<ConfigPostflopDiagramViewModel>(); }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // SetContent runs right away for the new DataContext and then after any property
            // change, whichever property changed.
            DataContextChanged += (_, __)=> { SetContent(); ViewModel().PropertyChanged += (___, ____) => SetContent(); };
        }

		void SetContent()
        {
            // Builds a new cell model on each call, copying its options from the view model's
            // model, and wraps it in a new PostflopDiagramCellContentViewModel that becomes
            // Content.
            var vm = new PostflopDiagramCellContentViewModel(new Model.PostflopDiagramCellContent().CopyOptionsFrom(ViewModel().GetModel()));
            Content = vm;
			// Both layouts are 250 wide; vertical is 60 high and horizontal 20. FindResource
			// throws if the template key is not among the application resources.
			if (vm.IsVertical)
            {
                ContentTemplate = (DataTemplate)Application.Current.FindResource("PostflopDiagramVerticalTemplate");
                Width = 250; Height = 60;
			}
            else
            {
                ContentTemplate = (DataTemplate)Application.Current.FindResource("PostflopDiagramHorizontalTemplate");
                Width = 250; Height = 20;
			}
        }
	}

    /// <summary>
    /// The postflop diagram settings (DataContext: ConfigPostflopDiagramViewModel): the options and
    /// a preview of a diagram cell drawn with them.
    /// </summary>
    public class ConfigPostflopDiagramView : UserControl
    {
        public ConfigPostflopDiagramView()
        {
            // Binding paths use nameof, so renaming a view-model property keeps the paths in step;
            // the source is the inherited DataContext.
            var weakHandsPercent = new CheckBox { Content = "Show the share of hands in weak groups" };
            weakHandsPercent.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, nameof(ConfigPostflopDiagramViewModel.ShowWeakHandsPercent));
            Content = new StackPanel
            {
                Children =
                {
                    weakHandsPercent,
                    NumberRow("Font size of the share", nameof(ConfigPostflopDiagramViewModel.WeakHandsPercentFontSize)),
                    NumberRow("Least height of a cell in the HUD", nameof(ConfigPostflopDiagramViewModel.MinHeightPerCellInHud)),
                    NumberRow("Least height of a cell in popups", nameof(ConfigPostflopDiagramViewModel.MinHeightPerCellInPopup)),
                    new ConfigPostflopDiagramPreviewView { Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Left }
                }
            };
        }

        /// <summary>
        /// TextBox.Text binds two-way by default and updates the source when focus leaves. Text
        /// that cannot be converted to the property's type leaves the source value unchanged.
        /// </summary>
        private static FrameworkElement NumberRow(string title, string path)
        {
            var value = new TextBox { Width = 50, Margin = new Thickness(8, 0, 0, 0) };
            value.SetBinding(TextBox.TextProperty, path);
            return new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 4, 0, 0), Children = { new TextBlock { Text = title }, value } };
        }
    }
}
