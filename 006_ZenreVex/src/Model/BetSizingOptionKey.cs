using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Groups bet sizing options by action and street; as a struct it compares by value.
    /// </summary>
    public struct BetSizingOptionKey
    {
        public ActionTypes ActionType;

        public HandStage HandStage;
    }
}
