/*
 * Holds a rectangle in prescaled coordinates, an inner gap on each axis and a scale factor per
 * axis, and works out the scaled rectangle and its inner client area from them. Every derived
 * property is recomputed from the public fields on each read, so changing a field takes effect at
 * once.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Entities
{
	public class HudTableArea
	{
		public Rect PrescaledArea;
		public double PrescaledGapX;
		public double PrescaledGapY;
		public double ScaleX;
		public double ScaleY;
		public double ScaledGapX
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return PrescaledGapX * ScaleX;
			}
		}

		public double ScaledGapY
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return PrescaledGapY * ScaleY;
			}
		}

		public Size PrescaledClientAreaSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return new Size(PrescaledClientArea.Width, PrescaledClientArea.Height);
			}
		}

		public Size PrescaledtAreaSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return new Size(PrescaledArea.Width, PrescaledArea.Height);
			}
		}

		public Size ScaledClientArea
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The scaled gaps are taken off both sides of the scaled Area. If twice the gap is
				// larger than the area, the width or height goes negative, and the WPF Size
				// constructor throws for that.
				return new Size(Area.Width - 2.0 * ScaledGapX, Area.Height - 2.0 * ScaledGapY);
			}
		}

		public Rect PrescaledClientArea
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Insets the prescaled rectangle by one gap on each side. The Rect constructor
				// throws in the same way if the gaps are larger than the area.
				return new Rect(PrescaledArea.Left + PrescaledGapX, PrescaledArea.Top + PrescaledGapY, PrescaledArea.Width - 2.0 * PrescaledGapX, PrescaledArea.Height - 2.0 * PrescaledGapY);
			}
		}

		public Rect Area
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Scales the rectangle about its center. For example, Left 100, Width 200 and
				// ScaleX 0.5 give Left 100 + 0.5 * 200 / 2 = 150 and Width 100, so the center
				// stays at 200.
				return new Rect(PrescaledArea.Left + ((1.0 - ScaleX) * PrescaledArea.Width / 2.0), PrescaledArea.Top + ((1.0 - ScaleY) * PrescaledArea.Height / 2.0), PrescaledArea.Width * ScaleX, PrescaledArea.Height * ScaleY);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return $" PrescaledArea = {PrescaledArea};ScaledArea={Area};";
		}
	}
}
