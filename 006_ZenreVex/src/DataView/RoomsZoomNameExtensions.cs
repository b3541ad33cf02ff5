// STAND-IN: the name each room gives its fast-fold tables, shown in the hand plot's header for a
// fast-fold hand. Nothing in the tree lists these names, so no room has one (empty).

namespace ZenreVex.Poker
{
    public static class RoomsZoomNameExtensions
    {
        public static string GetZoomName(this Rooms room)
        {
            return string.Empty;
        }
    }
}
