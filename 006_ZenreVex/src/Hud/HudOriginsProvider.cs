using System;
using System.Windows;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Where each seat's HUD panel starts on a table, as fractions of the table's client area (the
    /// panel's top-left corner; HudDeltaHelper scales it to the area and adds the user's moves).
    /// Seats 1..tableSize sit clockwise around an oval table, seat tableSize at the bottom middle,
    /// where the preferred-seat rotation puts the hero; seat 0 is the board and the HUD menu, in the
    /// middle of the table.
    /// </summary>
    public static class HudOriginsProvider
    {
        /// <summary>
        /// The share of the table a panel is taken to cover: its origin is half of it up and left
        /// of the seat's place.
        /// </summary>
        private static readonly Size PanelSize = new Size(0.16, 0.1);

        public static Point GetOrigin(int seatNmb, int tableSize)
        {
            return GetOrigin(seatNmb, tableSize, new Point(0.5, 0.5), new Size(0.4, 0.36), new Point(0.42, 0.33));
        }

        /// <summary>
        /// The seat's place on the oval of the given centre and radii, less half a panel; the board
        /// origin for seat 0 (or a table of no seats).
        /// </summary>
        public static Point GetOrigin(int seatNmb, int tableSize, Point center, Size radii, Point boardOrigin)
        {
            if (seatNmb <= 0 || tableSize <= 0)
                return boardOrigin;

            // Screen angles grow clockwise (y points down); 90 degrees is straight below the centre.
            double angle = Math.PI / 2 + 2 * Math.PI * seatNmb / tableSize;
            return new Point(
                Math.Round(center.X + radii.Width * Math.Cos(angle) - PanelSize.Width / 2, 4),
                Math.Round(center.Y + radii.Height * Math.Sin(angle) - PanelSize.Height / 2, 4));
        }
    }
}

namespace ZenreVex.PokerMaster
{
    using ZenreVex.Hud;

    /// <summary>
    /// PokerMaster's table is an emulated phone's portrait screen: the seats go round a taller,
    /// narrower oval, its middle a little above the screen's, the hero's seat at the bottom.
    /// </summary>
    public static class ConfigPokerMasterHudOrigins
    {
        public static Point GetHudOrigin(this ConfigPokerMaster config, int tableSize, int seatNmb)
        {
            return HudOriginsProvider.GetOrigin(seatNmb, tableSize, new Point(0.5, 0.45), new Size(0.34, 0.36), new Point(0.42, 0.3));
        }
    }
}
