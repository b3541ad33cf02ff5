/*
 * Grid that draws a preflop diagram in the editor and rebuilds its children on initialization and
 * whenever SizeId changes. ReloadData looks up the allowed size for the id and sets the background
 * and the square width and height from it. It adds a foreground rectangle when one exists and then
 * lets the helper place adorners.
 */
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ZenreVex.PopupHudEditor
{
	public class PreflopDiagramViewEditor : Grid
	{
		#region Dependency properties

		public int SizeId
		{
			get => (int)GetValue(SizeIdProperty);
			set => SetValue(SizeIdProperty, value);
		}

		public static readonly DependencyProperty SizeIdProperty =
			DependencyProperty.Register("SizeId", typeof (int), typeof (PreflopDiagramViewEditor),
				new PropertyMetadata(6, ReloadLocal));

		#endregion

		#region Private Methods
        public void ReloadData()
        {
            // Clearing first stops repeated reloads from stacking duplicate children.
            this.Children.Clear();

            PreflopDiagramSize size = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(this.SizeId);

            this.Background = PreflopDiagramBrushProvider.GetBackgroundBrush(this.SizeId);
            this.Width = size.Edge;
            this.Height = size.Edge;

            var foregroundBrush = PreflopDiagramBrushProvider.GetForegroundBrush(this.SizeId);
            // The foreground layer is added only when the provider returns a brush for this size
            // id.
            if (foregroundBrush != null)
            {
                this.Add(new Rectangle() {Fill = foregroundBrush}, 0, 0, 0d, 14, 14);
            }

            PreflopDiagramHelper.SetAdorners(this, size);
        }
		private static void ReloadLocal(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var view = sender as PreflopDiagramViewEditor;

			view.ReloadData();
		}

		#endregion

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			// Marks the grid as a drop target, then builds the first layout, because WPF does not
			// invoke the change callback for a property's default value.
			DragDropController.SetIsDropTarget(this, true);
			ReloadData();
		}
	}
}
