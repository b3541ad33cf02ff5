/*
 * Holds a base and an expandable UI element plus an IsExpanded flag that starts true. On each
 * resize it compares the two elements' summed desired widths with its own actual width and clears
 * the flag on any mismatch; nothing here sets it back to true.
 */
namespace ZenreVex.Common
{
	using System.Windows;
	using System.Windows.Controls;

	public class ExpandableContentControl : Control
	{
		public static readonly DependencyProperty BaseContentProperty;
		public static readonly DependencyProperty ExpandableContentProperty;
		public static readonly DependencyProperty IsExpandedProperty;

	    static ExpandableContentControl()
		{
			ExpandableContentProperty = DependencyProperty.Register("ExpandableContent",
			    typeof(UIElement), typeof(ExpandableContentControl), new PropertyMetadata(null));
		    IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(ExpandableContentControl),
		        new PropertyMetadata(true));
            BaseContentProperty = DependencyProperty.Register("BaseContent",
                typeof(UIElement), typeof(ExpandableContentControl), new PropertyMetadata(null));
        }

		public ExpandableContentControl()
		{
			SizeChanged += HandleSizeChanged;
		}

		public UIElement BaseContent
		{
			get => (UIElement)GetValue(BaseContentProperty);
		    set => SetValue(BaseContentProperty, value);
		}

		public UIElement ExpandableContent
		{
			get => (UIElement)GetValue(ExpandableContentProperty);
		    set => SetValue(ExpandableContentProperty, value);
		}

		public bool IsExpanded
		{
			get => (bool)GetValue(IsExpandedProperty);
		    set => SetValue(IsExpandedProperty, value);
		}

        void HandleSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Both contents must be set before the first resize, since each one's DesiredSize is
			// read here. Example: widths 100 and 50 in a 150-wide control differ by 0 and keep the
			// flag; at 140 wide the gap of 10 is over 0.0001 and clears it.
			if (System.Math.Abs(BaseContent.DesiredSize.Width + ExpandableContent.DesiredSize.Width - ActualWidth) > 0.0001)
			{
				IsExpanded = false;
			}
		}
	}
}
