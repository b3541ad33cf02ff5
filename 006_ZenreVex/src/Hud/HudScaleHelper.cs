namespace ZenreVex.Hud
{
    using System.Windows;
    using ZenreVex.Entities;

    /// <summary>
    /// The HUD is laid out once, for a table whose client area has the design size, with a gap
    /// around it where panels may also stand; on a real table it is scaled by the client area's
    /// size against the design size, each direction on its own, and centred on the client area.
    /// </summary>
    public static class HudScaleHelper
    {
        public static readonly Size DesignSize = new Size(800, 550);

        public static readonly Size DesignGap = new Size(80, 55);

        public static HudTableArea GetHudTableArea(this Rect clientArea)
        {
            double scaleX = clientArea.Width / DesignSize.Width;
            double scaleY = clientArea.Height / DesignSize.Height;
            double width = DesignSize.Width + 2 * DesignGap.Width;
            double height = DesignSize.Height + 2 * DesignGap.Height;

            // HudTableArea.Area scales the prescaled area about its centre; this puts that centre
            // on the client area's, so the scaled area is the client area plus the scaled gaps.
            return new HudTableArea
            {
                PrescaledArea = new Rect(
                    clientArea.Left + clientArea.Width / 2 - width / 2,
                    clientArea.Top + clientArea.Height / 2 - height / 2,
                    width,
                    height),
                PrescaledGapX = DesignGap.Width,
                PrescaledGapY = DesignGap.Height,
                ScaleX = scaleX,
                ScaleY = scaleY
            };
        }
    }
}
