// STAND-IN: the default place of each seat's HUD on a table (HudOriginsProvider, and PokerMaster's
// own origins in ConfigPokerMaster) is a layout the tree does not hold: nothing describes where a
// seat sits on a room's table. Every origin is the top-left corner of the table area; the user's
// stored deltas (ConfigHudDeltas) still move each panel from there.
using System.Windows;

namespace ZenreVex.Hud
{
    public static class HudOriginsProvider
    {
        public static Point GetOrigin(int seatNmb, int tableSize)
        {
            return new Point();
        }
    }
}

namespace ZenreVex.PokerMaster
{
    public static class ConfigPokerMasterHudOrigins
    {
        public static Point GetHudOrigin(this ConfigPokerMaster config, int tableSize, int seatNmb)
        {
            return new Point();
        }
    }
}
