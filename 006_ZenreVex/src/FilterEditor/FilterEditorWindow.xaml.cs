/*
 * Code-behind for the filter editor window. Dragging the splitter thumb resizes the filters tree,
 * which is never smaller than 325, and the final width is saved to ConfigFilterEditorWindow when
 * the drag ends. Ctrl+Z and Ctrl+Y trigger undo and redo on the selected filter.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using MaterialDalronexDesign;
using System.Runtime.CompilerServices;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Interaction logic for FilterEditorWindow.xaml
    /// </summary>
    public partial class FilterEditorWindow : MaterialWindow
    {
        private const double FILTERS_PANEL_MIN_WIDTH = 325;

        public FilterEditorWindow()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FiltersPanelView_ThumbDragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // MaxWidth moves with the drag but never below the minimum. Example: MaxWidth 400 with
            // a -100 change becomes max(325, 300) = 325.
            FiltersTreeView.MaxWidth = Math.Max(FILTERS_PANEL_MIN_WIDTH, FiltersTreeView.MaxWidth + e.HorizontalChange);

            // A NaN Width means the tree is auto-sized, so only MaxWidth changes until an explicit
            // width exists.
            if (double.IsNaN(FiltersTreeView.Width))
                return;

            // Clamped between 325 and the new MaxWidth. Example: Width 350, MaxWidth 450, change
            // +150 gives min(450, 500) = 450.
            FiltersTreeView.Width = Math.Max(FILTERS_PANEL_MIN_WIDTH,
                                             Math.Min(FiltersTreeView.MaxWidth,
                                                      FiltersTreeView.Width + e.HorizontalChange));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FiltersPanelView_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Saved only once per drag rather than on every delta; a NaN Width is stored as is.
            ConfigFilterEditorWindow.I.FiltersTreeWidth = FiltersTreeView.Width;
            ConfigFilterEditorWindow.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Modifiers must equal Control exactly, so Ctrl+Shift+Z does not undo.
            if (e.Key == Key.Z && Keyboard.Modifiers == ModifierKeys.Control)
                DataContext.Cast<FilterEditorViewModel>().EntitiesPool.SelectedItem?.UndoExecute();

            if (e.Key == Key.Y && Keyboard.Modifiers == ModifierKeys.Control)
                DataContext.Cast<FilterEditorViewModel>().EntitiesPool.SelectedItem?.RedoExecute();
        }
    }
}
