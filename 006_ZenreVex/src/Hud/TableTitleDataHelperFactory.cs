namespace ZenreVex.Hud
{
    using global::Common;
    using ZenreVex.Poker;

    /// <summary>
    /// The table-title parser of each room whose helper programs send dynamic messages; null for a
    /// room without one (its hands then have no details from the title). PokerStars titles are
    /// parsed by the parser the licence service names (RemoteTitleHelperPSOnce).
    /// </summary>
    public static class TableTitleDataHelperFactory
    {
        public static ITableTitleDataHelper GeTableTitleDataHelper(Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                    return Workflow.Get<RemoteTitleHelperPSOnce>();
                case Rooms.Pacific:
                    return new TableTitleDataHelperPAC();
                case Rooms.Microgaming:
                    return new TableTitleDataHelperMPN();
                case Rooms.WinningPokerNetwork:
                    return new TableTitleDataHelperWPN();
                case Rooms.Winamax:
                    return new TableTitleDataParserWinamax();
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Tells when a room's table title is complete: it holds the mark up to which the room's
    /// parser reads the table name; null for a room without a title parser.
    /// </summary>
    public static class VerifyTableTitleFactory
    {
        public static IVerifyTableTitle GetVerifyTableTitle(Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                    return new TableTitleVerifier(" -");
                case Rooms.Microgaming:
                case Rooms.WinningPokerNetwork:
                    return new TableTitleVerifier("-");
                case Rooms.Winamax:
                    return new TableTitleVerifier("/");
                case Rooms.Pacific:
                    return new TableTitleVerifier(string.Empty);
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// A title is verified once it is not blank and contains the mark.
    /// </summary>
    public class TableTitleVerifier : IVerifyTableTitle
    {
        private readonly string _mark;

        public TableTitleVerifier(string mark)
        {
            _mark = mark;
        }

        public bool Verify(string tableTitle)
        {
            return !string.IsNullOrWhiteSpace(tableTitle) && tableTitle.Contains(_mark);
        }
    }
}
