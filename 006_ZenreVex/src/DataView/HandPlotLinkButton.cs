/*
 * A button posts the hand's history text through HandPostService and opens the returned string as
 * a URL. While the post runs, the button shows a spinner. The IsPosting setter controls all of the
 * button's visual state. The constructor sets IsPosting to false so that the icon-and-label
 * content is built before the first click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common;
using Common.Helpers;
using ZenreVex.Common;
using MaterialDalronexDesign;
using Localization = ZenreVex.Properties.Common;

namespace ZenreVex.DataView
{
	public class HandPlotLinkButton : Button
	{
		private readonly HandPlotInfo hand;
		private Thickness originalMargin;
		private bool isPosting;

		public HandPlotLinkButton(HandPlotInfo hand)
		{
			this.hand = hand;
			IsPosting = false;
			Click += (s, e) => GetLinkExecute();
		}

		public bool IsPosting
		{
			get => isPosting;
			set
			{
				isPosting = value;
				if (value)
				{
					// The current padding is saved in originalMargin so the false branch can
					// restore it, unless the saved value is still default.
					originalMargin = Padding;
					// Fixing the size to the current rendered size keeps the button from shrinking
					// around the 16-pixel ring.
					Height = ActualHeight;
					Width = ActualWidth;
					Content = new ProgressRing { IsActive = true, Width = 16, Height = 16, Foreground = Brushes.Black, Padding = new Thickness(0) };
					return;
				}
				else if (!originalMargin.IsDefault())
					Padding = originalMargin;
				// NaN puts WPF back to automatic sizing, which undoes the fixed size set while
				// posting.
				Width = double.NaN;
				Height = double.NaN;
				Content =
					new StackPanel { Orientation = Orientation.Horizontal }
						.WithChildren(
							new Image { Source = new BitmapImage(new Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/HandView/link-ico.png", UriKind.Absolute)), Width = 15, Height = 15 }.AlignLeftCenter(),
							new TextBlock { Foreground = Brushes.Black, FontSize = HandPlotView.ButtonsFont.FontSize, Text = PropertiesHelper<Localization>.GetValue("GetLink").ToUpper() }.WithMargin(8, 0, 0, 0).AlignLeftCenter());
			}
		}

		public async void GetLinkExecute()
		{
			IsPosting = true;
			try
			{
				// IsPosting is reset whether Post returns or throws.
				var hash = await HandPostService.Post(hand.HandHistory);
				// A null, empty or whitespace result opens nothing.
				if (!string.IsNullOrWhiteSpace(hash))
					UrlHelper.OpenUrl(hash);
			}
			catch (Exception ex)
			{
				// A failed post is logged and opens nothing.
				LogSessions.Main.LogException("in HandPlotLinkButton.GetLinkExecute", ex);
			}
			finally
			{
				IsPosting = false;
			}
		}
	}
}
