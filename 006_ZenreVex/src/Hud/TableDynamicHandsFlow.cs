using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The dynamic hands of one table as they arrive: the last one, its game number, and whether
    /// the hero has folded in it. A new game number starts over.
    /// </summary>
    public class TableDynamicHandsFlow
    {
        private Hand _lastHand;

        public long СurrentGamenumber { get; private set; }

        public bool IsHerosFoldHappened { get; private set; }

        public void OnDynamicHandReceived(Hand hand)
        {
            if (hand.GameNumber != СurrentGamenumber)
            {
                СurrentGamenumber = hand.GameNumber;
                IsHerosFoldHappened = false;
            }

            if (hand.IsLastActionHerosFold())
                IsHerosFoldHappened = true;

            _lastHand = hand;
        }

        public Hand GetLastHand()
        {
            return _lastHand;
        }
    }
}
