/*
 * Supplies shared WPF drawing resources: a XAML markup extension that turns a fraction into a
 * length based on the screen height, and static font objects reused across the app. The Arial
 * family is created lazily on its first read. The four typefaces are built in the static
 * constructor, which C# runs before any static member of FontProvider is first used, so their
 * getters already return a value when first read.
 */
using Common;
using System;
using System.Windows;
using System.Windows.Media;

namespace ZenreVex.Common
{
    public class ScreenHeightProvider : System.Windows.Markup.MarkupExtension
    {
        public double Ratio { get; set; }

        /// <summary>
        /// Runs when XAML applies the extension, so it uses the screen size at that moment; with a
        /// height of 1080 and Ratio 0.5 the result is 540, and an unset Ratio gives 0.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return ScreenSizeProvider.GetScreenSize().Height * Ratio;
        }
    }
}
namespace ZenreVex.Common
{
    public class FontProvider
    {
        private static FontFamily _arial;
        private static Typeface _arialTypeface;
        private static Typeface _arialTypefaceBold;
        private static Typeface _tahomaTypefaceBold;
        public static Typeface _roboto;

        public static FontFamily Arial
        {
            get
            {
                // Built on the first read, and the same instance is returned on every later read.
                if (_arial == null)
                    _arial = new FontFamily("Arial");

                return _arial;
            }
        }
        public static Typeface ArialTypeface
        {
            get
            {
                return _arialTypeface;
            }
        }
        public static Typeface ArialTypefaceBold
        {
            get
            {
                return _arialTypefaceBold;
            }
        }
        public static Typeface TahomaTypefaceBold
        {
            get
            {
                return _tahomaTypefaceBold;
            }
        }
        public static Typeface Roboto
        {
            get
            {
                return _roboto;
            }
        }
        /// <summary>
        /// Each typeface gets its own FontFamily instance rather than sharing the lazily created
        /// Arial family.
        /// </summary>
        static FontProvider()
        {
            _arialTypeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, System.Windows.FontWeights.Normal, FontStretches.Normal);
            _arialTypefaceBold = new Typeface(new FontFamily("Arial"), FontStyles.Normal, System.Windows.FontWeights.Bold, FontStretches.Normal);
            _tahomaTypefaceBold = new Typeface(new FontFamily("Tahoma"), FontStyles.Normal, System.Windows.FontWeights.Bold, FontStretches.Normal);
            _roboto = new Typeface(new FontFamily("Roboto"), FontStyles.Normal, System.Windows.FontWeights.Normal, FontStretches.Normal);
        }
    }
}
