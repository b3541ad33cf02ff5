using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace ZenreVex.Common
{
    /// <summary>
    /// HSV colours for the hue spectrum slider.
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// The RGB colour of hue h (degrees, 360 is 0 again), saturation s and value v (0 to 1).
        /// </summary>
        public static Color ConvertHsvToRgb(double h, double s, double v)
        {
            double r, g, b;

            if (s == 0)
            {
                r = g = b = v;
            }
            else
            {
                h = h == 360 ? 0 : h / 60;
                int sector = (int)Math.Truncate(h);
                double f = h - sector;
                double p = v * (1.0 - s);
                double q = v * (1.0 - s * f);
                double t = v * (1.0 - s * (1.0 - f));

                switch (sector)
                {
                    case 0: r = v; g = t; b = p; break;
                    case 1: r = q; g = v; b = p; break;
                    case 2: r = p; g = v; b = t; break;
                    case 3: r = p; g = q; b = v; break;
                    case 4: r = t; g = p; b = v; break;
                    default: r = v; g = p; b = q; break;
                }
            }

            return Color.FromArgb(255, (byte)Math.Round(r * 255), (byte)Math.Round(g * 255), (byte)Math.Round(b * 255));
        }

        /// <summary>
        /// Fully saturated, full-value colours round the hue circle every 12 degrees, ending where
        /// it started (red).
        /// </summary>
        public static List<Color> GenerateHsvSpectrum()
        {
            var colors = new List<Color>();
            for (int hue = 0; hue < 360; hue += 12)
                colors.Add(ConvertHsvToRgb(hue, 1, 1));
            colors.Add(ConvertHsvToRgb(0, 1, 1));
            return colors;
        }
    }
}
