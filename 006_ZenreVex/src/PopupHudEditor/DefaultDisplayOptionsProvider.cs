/*
 * Holds the display options view model an editor binds to, which starts out wrapping a newly built
 * default DisplayOptions, along with a flag for whether those options are hidden.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class DefaultDisplayOptionsProvider : ObservableObject
	{
		#region Fields

		private DisplayOptionsViewModel displayOptions = new DisplayOptionsViewModel(new DisplayOptions());
		private bool isDisplayOptionsHidden;

		#endregion

		#region Properties

		public DisplayOptionsViewModel DisplayOptions
		{
			get => displayOptions;
			set
			{
				displayOptions = value;
				RaisePropertyChanged(nameof(DisplayOptions));
			}
		}

		public bool IsDisplayOptionsHidden
		{
			get => isDisplayOptionsHidden;
			set
			{
				// This setter raises no change notification, unlike DisplayOptions above.
				isDisplayOptionsHidden = value;
			}
		}

		#endregion
	}
}
