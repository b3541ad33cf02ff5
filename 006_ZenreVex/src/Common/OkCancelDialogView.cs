/*
 * A DialogView whose DialogContent is set at construction from the given element.
 */
#region

using System.Windows;
using Common;

#endregion

namespace ZenreVex.Common
{
	public class OkCancelDialogView : DialogView
	{
		public OkCancelDialogView(FrameworkElement dialogContent)
		{
			DialogContent = dialogContent;
		}
	}
}
