/*
 * Turns parsed hands into replayer list items. Pot size and showdown flag are filled for every
 * hand, and hero fields only when the named hero is found in it. The sequence overload maps lazily
 * with Select, so each item is built only when enumerated, and again on each new enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer.Helpers
{
    public class ReplayerHandListItemHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<ReplayerHandListItem> Convert(IEnumerable<Hand> hands, string heroname)
        {
            return hands.Select(x => Convert(x, heroname));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReplayerHandListItem Convert(Hand hand, string heroname)
        {
            var handListItem = new ReplayerHandListItem
            {
                Hand = hand,
                FinalPot = hand.FinalPotSize,
                HasShowdown = hand.HasShowDown
            };

            var heroPlayer = hand.FindPlayer(heroname);
            if (heroPlayer == null)
            {
                return handListItem;
            }

            handListItem.HeroDidVpip = heroPlayer.DidVpip;

            // Hero winnings stay unset unless the hero voluntarily put money in, so hands the hero
            // folded show no amount.
            if (!heroPlayer.DidVpip)
            {
                return handListItem;
            }

            handListItem.HeroAmountWon = heroPlayer.AmountWonInHand;

            return handListItem;
        }
    }
}
