/*
 * A content control with an extra FrameworkElement slot, DialogContent, held as a dependency
 * property so it can be bound or styled; it starts as null.
 */
#region

using System.Windows;
using System.Windows.Controls;
using Common;

#endregion

namespace ZenreVex.Common
{
	public class DialogView : ContentControl
	{
		public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register("DialogContent",
			typeof (FrameworkElement),
			typeof (DialogView), new PropertyMetadata(null));

		public FrameworkElement DialogContent
		{
			get { return (FrameworkElement)this.GetValue(DialogView.DialogContentProperty); }
			set { this.SetValue(DialogView.DialogContentProperty, value); }
		}
	}
}
