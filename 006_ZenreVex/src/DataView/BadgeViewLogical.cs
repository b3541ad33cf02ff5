/*
 * Builds the WPF element for a badge in one of two forms. Text badges become a bordered TextBlock
 * with the badge's font, background and border options. Image badges become a square border, sized
 * from the general badges setting, that holds the image file when it exists. The badge name
 * appears as a tooltip only when DisplayTooltip is true.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Common;
using ZenreVex.Model;
using ZenreVex.Common;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
    public class BadgeViewLogical : FrameworkElementLogical
    {
		private readonly Badge _badge;
        public static ImageCache ImageCache = Workflow.Get<ImageCache>();
		public bool DisplayTooltip;

		public BadgeViewLogical(Badge badge)
		{
			_badge = badge;
		}

		public override FrameworkElement GetRootView()
        {
            if (_badge.IsText) //if we have text we won't use image
            {
                return new Border {Child = new TextBlock { Text = _badge.Text }.WithFontOptions(_badge.FontOptions), Background = _badge.Background.ToBrush(), ToolTip = DisplayTooltip ? _badge.Name : null }.WithBorderOptions(_badge.Border);
            }

			// Image badges get a fixed square of BadgesSize on each side, whatever the image's own
			// size.
			Border border = new Border().WithBorderOptions(_badge.Border);
            border.Height = ConfigDataViewGeneral.I.BadgesSize;
            border.Width = ConfigDataViewGeneral.I.BadgesSize;

            // This stays null when the file name is missing or the file isn't on disk, so the
            // border shows only its background and outline.
            Image image = null;

            //load badge
			if(_badge.ImageFileName != null && File.Exists(_badge.ImageFilePath))
			{
				image = new Image();
				image.Source = new BitmapImage(new System.Uri(_badge.ImageFilePath));
			}

			border.Child = image;
			border.Background = _badge.Background.ToBrush();

			if(DisplayTooltip)
			{
			    border.ToolTip = _badge.Name;
			}

			return border;
		}

	    public override string ToString()
	    {
		    return $"[B: {_badge?.Name}]";
	    }
    }
}
