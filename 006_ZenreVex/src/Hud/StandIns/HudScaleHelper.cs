// STAND-IN: the HUD scaling helper needs the design sizes the HUD was laid out for, per room; this
// tree does not give them. This plain stand-in lays the HUD over the whole client area, unscaled
// (scale 1, no gaps).
namespace ZenreVex.Hud
{
    using System.Windows;
    using ZenreVex.Entities;

    public static class HudScaleHelper
    {
        public static HudTableArea GetHudTableArea(this Rect clientArea)
        {
            return new HudTableArea { PrescaledArea = clientArea, ScaleX = 1.0, ScaleY = 1.0 };
        }
    }
}
