namespace ZenreVex.Hud
{
    using System;
    using System.Windows;
    using ZenreVex.Config;
    using ZenreVex.Entities;

    /// <summary>
    /// The HUD is laid out once, for a table whose client area has the design size, with a gap
    /// around it where panels may also stand (the HUD settings' HudAreaGapX / HudAreaGapY); on a
    /// real table it is scaled by the client area's size against the design size, each direction
    /// on its own and not below the settings' MinHudScaleRatio, and centred on the client area.
    /// With EnableHudScaling off it keeps its size and is laid out on the client area itself.
    /// </summary>
    public static class HudScaleHelper
    {
        public static readonly Size DesignSize = new Size(800, 550);

        public static readonly Size DesignGap = new Size(80, 55);

        public static HudTableArea GetHudTableArea(this Rect clientArea)
        {
            ConfigHudGeneral config = ConfigHudGeneral.I;
            double scaleX = config.EnableHudScaling ? Math.Max(clientArea.Width / DesignSize.Width, config.MinHudScaleRatio) : 1;
            double scaleY = config.EnableHudScaling ? Math.Max(clientArea.Height / DesignSize.Height, config.MinHudScaleRatio) : 1;
            double width = clientArea.Width / scaleX + 2 * config.HudAreaGapX;
            double height = clientArea.Height / scaleY + 2 * config.HudAreaGapY;

            // HudTableArea.Area scales the prescaled area about its centre; this puts that centre
            // on the client area's, so the scaled area is the client area plus the scaled gaps.
            return new HudTableArea
            {
                PrescaledArea = new Rect(
                    clientArea.Left + clientArea.Width / 2 - width / 2,
                    clientArea.Top + clientArea.Height / 2 - height / 2,
                    width,
                    height),
                PrescaledGapX = config.HudAreaGapX,
                PrescaledGapY = config.HudAreaGapY,
                ScaleX = scaleX,
                ScaleY = scaleY
            };
        }
    }
}
