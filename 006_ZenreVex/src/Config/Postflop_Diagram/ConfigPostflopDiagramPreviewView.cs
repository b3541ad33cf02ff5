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
        /// Throws or fails if the DataContext is not the postflop diagram view model.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private ConfigPostflopDiagramViewModel ViewModel() { return DataContext.Cast<ConfigPostflopDiagramViewModel>(); }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Every DataContext change adds one more PropertyChanged handler, and earlier view
            // models keep theirs, so repeated changes make several handlers call SetContent.
            DataContextChanged += (_, __)=> { SetContent(); ViewModel().PropertyChanged += (___, ____) => SetContent(); };
        }

		void SetContent()
        {
            // Builds the preview from a fresh cell content that copies only the options, so the
            // preview never writes back into the edited model.
            var vm = new PostflopDiagramCellContentViewModel(new Model.PostflopDiagramCellContent().CopyOptionsFrom(ViewModel().GetModel()));
            Content = vm;
			if (vm.IsVertical)
            {
                ContentTemplate = (DataTemplate)Application.Current.FindResource("PostflopDiagramVerticalTemplate");
                // Vertical layout needs more height: 250 by 60 against 250 by 20 for horizontal.
                Width = 250; Height = 60;
			}
            else
            {
                ContentTemplate = (DataTemplate)Application.Current.FindResource("PostflopDiagramHorizontalTemplate");
                Width = 250; Height = 20;
			}
        }
	}

    public class ConfigPostflopDiagramView : UserControl
    {
    }
}
