/*
 * Shows a popup view and a description view side by side. The description's visibility starts from
 * ConfigPopupsOnStats, and the two buttons change it, save it to that config and pin the window.
 */
using ZenreVex.Common;
using System.Windows;

namespace ZenreVex.DataView
{
	public partial class PopupWithDescriptionWindow
	{
		#region Constructor
		public PopupWithDescriptionWindow()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The popup view with the description beside it, shown or hidden as last chosen.
		/// </summary>
		public PopupWithDescriptionWindow(UIElement popupView, UIElement descriptionView)
			: this()
		{
			this.PopupViewBorder.Child = popupView;
			this.DescriptionViewBorder.Child = descriptionView;
			// This overrides the property's default of true, so the last saved choice wins for
			// windows built with views.
			this.IsDescriptionVisible = ConfigPopupsOnStats.I.IsDescriptionVisible;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The default is true, so a window made with the parameterless constructor shows the
		/// description until something sets the property.
		/// </summary>
		public static readonly DependencyProperty IsDescriptionVisibleProperty = DependencyProperty.Register("IsDescriptionVisible", typeof(bool), typeof(PopupWithDescriptionWindow), new PropertyMetadata(true));
		public bool IsDescriptionVisible
		{
			get
			{
				return (bool)this.GetValue(IsDescriptionVisibleProperty);
			}
			set
			{
				this.SetValue(IsDescriptionVisibleProperty, value);
			}
		}
		#endregion

		#region EventHandlers
		private void ButtonPin_Click(object sender, RoutedEventArgs e)
		{
			// The window property, the config value and its save are all updated here, so the next
			// window opens in the same state.
			this.IsDescriptionVisible = true;

			ConfigPopupsOnStats.I.IsDescriptionVisible = true;
			ConfigPopupsOnStats.I.Save();

			PinableWindowHelper.SetIsPinned(this, true);
		}

		private void ButtonUnPin_Click(object sender, RoutedEventArgs e)
		{
			this.IsDescriptionVisible = false;

			ConfigPopupsOnStats.I.IsDescriptionVisible = false;
			ConfigPopupsOnStats.I.Save();
			
			PinableWindowHelper.SetIsPinned(this, true);
		}
		#endregion
	}
}
