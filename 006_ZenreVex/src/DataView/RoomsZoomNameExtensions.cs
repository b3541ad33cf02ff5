namespace ZenreVex.Poker
{
    /// <summary>
    /// The name each room gives its fast-fold tables, shown in the hand plot's header for a
    /// fast-fold hand; empty for a room without them.
    /// </summary>
    public static class RoomsZoomNameExtensions
    {
        public static string GetZoomName(this Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                    return "Zoom";
                case Rooms.Microgaming:
                    return "Blaze";
                case Rooms.PartyPoker:
                    return "fastforward";
                case Rooms.Pacific:
                    return "Snap";
                case Rooms.IPoker:
                    return "Speed";
                case Rooms.Winamax:
                    return "Go Fast";
                case Rooms.GGNet:
                    return "Rush & Cash";
                default:
                    return string.Empty;
            }
        }
    }
}
