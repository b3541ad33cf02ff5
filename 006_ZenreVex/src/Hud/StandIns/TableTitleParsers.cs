// STAND-IN: the room table-title parsers are not in this tree and no package serves them; nothing here
// describes the title formats. These plain stand-ins give no parser for any room (null).
namespace ZenreVex.Hud
{
    using ZenreVex.Poker;

    public static class TableTitleDataHelperFactory
    {
        public static ITableTitleDataHelper GeTableTitleDataHelper(Rooms room)
        {
            return null;
        }
    }

    public static class VerifyTableTitleFactory
    {
        public static IVerifyTableTitle GetVerifyTableTitle(Rooms room)
        {
            return null;
        }
    }
}
