/*
 * Turns a slider position into a fully saturated, full-brightness color. Each value change sets
 * SelectedColor to the hue 360 minus Value. When the template is applied, the spectrum part is
 * painted with a vertical gradient of the colors ColorHelper generates. SelectedColor is then
 * recomputed from the current Value.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Common;
using System.Windows.Markup;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace ZenreVex.Common
{
	[TemplatePart(Name = "PART_SpectrumDisplay",Type = typeof(Rectangle))]
	public class ColorSpectrumSlider  : Slider
	{
		#region DependencyObjects

		public static readonly DependencyProperty SelectedColorProperty;

		private const string PART_SpectrumDisplay = "PART_SpectrumDisplay";

		private Rectangle _partSpectrumDisplay;
		private LinearGradientBrush _spectrumBrush;
		#endregion

		#region Constructors

		static ColorSpectrumSlider()
		{
			
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorSpectrumSlider), new FrameworkPropertyMetadata(typeof(ColorSpectrumSlider)));
			
			// The Transparent default holds only until the first value change or template
			// application replaces it.
			SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof (Color), typeof (ColorSpectrumSlider),new PropertyMetadata(Colors.Transparent));
			
		}

		#endregion

		
		#region CLR Propertys

		public Color SelectedColor
		{
			get { return (Color)GetValue(SelectedColorProperty); }
			set { SetValue(SelectedColorProperty, value); }
		}

		#endregion

		
		#region Methods

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			_partSpectrumDisplay = (Rectangle)GetTemplateChild(PART_SpectrumDisplay);

			CreateSpectrum();
			// NaN marks that there is no previous value; the call brings SelectedColor in line
			// with whatever Value was set before the template existed.
			OnValueChanged(double.NaN, Value);
		}

		protected override void OnValueChanged(double oldValue, double newValue)
		{
			base.OnValueChanged(oldValue, newValue);

			// Hue runs opposite to Value: Value 0 gives hue 360 and Value 90 gives hue 270.
			Color color = ColorHelper.ConvertHsvToRgb(360 - newValue, 1, 1);

			SelectedColor = color;
		}

		private void CreateSpectrum()
		{
			_spectrumBrush = new LinearGradientBrush();
			_spectrumBrush.StartPoint = new System.Windows.Point(0.5, 0);
			_spectrumBrush.EndPoint = new System.Windows.Point(0.5, 1);
			_spectrumBrush.ColorInterpolationMode = ColorInterpolationMode.SRgbLinearInterpolation;
			var spectrumColors = ColorHelper.GenerateHsvSpectrum();
			var interval = 1d / spectrumColors.Count;
			int i;
			for (i = 0; i < spectrumColors.Count; i++)
			{
				_spectrumBrush.GradientStops.Add(new GradientStop(spectrumColors[i], i * interval));
			}
			// Stops are spaced at i/count, so 4 colors give offsets 0, 0.25, 0.5 and 0.75. Moving
			// the last stop to 1.0 stretches the final color to the bottom edge.
			_spectrumBrush.GradientStops[i - 1].Offset = 1.0;
			_partSpectrumDisplay.Fill = _spectrumBrush;
		}


		#endregion


	}
}
