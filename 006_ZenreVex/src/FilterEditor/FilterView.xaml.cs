/*
 * Resizes the action details panel on each drag step, then stores its final width in the editor
 * window settings and saves them when the drag ends.
 */
using ZenreVex.Common;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace ZenreVex.FilterEditor
{
    public partial class FilterView:UserControl
    {
        public FilterView()
        {
            InitializeComponent();
        }

        public double SidePanelsDefaultWidth;

        private void ActionDetailsView_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Subtracting the change means a leftward drag (negative change) raises both limits.
            // For example, with default 300, MaxWidth 400, Width 350 and change -20, MaxWidth
            // becomes 420 and Width 370. Neither value drops below the default.
            ActionDetailsView.MaxWidth = Math.Max(SidePanelsDefaultWidth, ActionDetailsView.MaxWidth - e.HorizontalChange);
            // A NaN Width means no explicit width is set, so only MaxWidth moves.
            if (!double.IsNaN(ActionDetailsView.Width))
                ActionDetailsView.Width = Math.Max(SidePanelsDefaultWidth,
                    Math.Min(ActionDetailsView.MaxWidth, ActionDetailsView.Width - e.HorizontalChange));
        }

        private void ActionDetailsView_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            ConfigFilterEditorWindow.I.ActionDetailsPanelWidth = ActionDetailsView.Width;
            ConfigFilterEditorWindow.I.Save();
        }
    }
}
