// STAND-IN: the engine that builds a Hand from a room's dynamic messages is not in this tree and no
// package serves it; nothing here describes its formats. This plain stand-in lets TableHudManager run:
// it finds no hand in any message (GetHand answers null).
namespace ZenreVex.Hud
{
    using ZenreVex.Model;
    using ZenreVex.ParseAndProcess;
    using ZenreVex.Poker;

    public class HandFromMessageManager
    {
        public HandFromMessageManager(Rooms room, SideSoftware sideSoftware, IHeronameProvider heronameProvider,
            ITableTitleDataHelper tableTitleDataHelper, IVerifyTableTitle verifyTableTitle)
        {
        }

        public Hand GetHand(DynamicMessagesSequence msg)
        {
            return null;
        }
    }
}
