using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// How one player of a hand hit one filter: whether it was a case or an opportunity, the
    /// action that hit it, the actions that followed and the groups the hand fell into.
    /// </summary>
    public class CheckFilterData
    {
        public ushort FilterShortId;

        public Filter Filter;

        public Hand Hand;

        public PlayerInHand PlayerInHand;

        public HitCaseOpp HitCaseOpp;

        public bool IsPreflopFilter;

        public ActionInHand HitedAction;

        public ActionTypes HitedActionType => HitedAction?.Type ?? default(ActionTypes);

        public ActionTypes? LastHerosActionTypeInFilter;

        public ActionInHand NextHerosAction;

        public ActionTypes? NextHerosActionType => NextHerosAction?.Type;

        public ActionInHand NextVillainsAction;

        public ActionTypes? NextVillainsActionType => NextVillainsAction?.Type;

        public double ActionProfit;

        public double AmountWon;

        public List<ushort> HitedGroups;

        public List<ushort> HitedBoardGroups;

        public List<BetSizingCheckData> BetSizingData = new List<BetSizingCheckData>();

        public bool IsVsHero;

        public byte HeroId;
    }

    /// <summary>
    /// How the hitting action matched one bet sizing option of the filter.
    /// </summary>
    public class BetSizingCheckData
    {
        public int Id;

        public BetSizingOption BetSizingOption;

        public bool Case;

        public bool Opp;
    }
}
