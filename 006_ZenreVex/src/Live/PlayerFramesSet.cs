/*
 * Builds and holds the frames of every player in a hand by replaying it. FromHand starts each
 * active player's stack with the forced bets taken out, then walks each street's actions in order,
 * moving the invested amounts from stack to bet and recording the last actions. Frames are looked
 * up by seat number or nickname: the first match wins and a miss gives null. Clone gives a set of
 * cloned frames, and RemovePlayer drops the frames of a given player.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    // ===============================================================================================================
    public class PlayerFramesSet
    {
        public List<PlayerFrame> PlayerFrames = new List<PlayerFrame>();

        public PlayerFrame FindPlayerFrame(int seatNmb)
        {
            return PlayerFrames.FirstOrDefault(x => x.Player.SeatNmb == seatNmb);
        }

        public PlayerFrame FindPlayerFrame(string nickname)
        {
            return PlayerFrames.FirstOrDefault(x => x.Player.Nickname == nickname);
        }
        
        public static PlayerFramesSet FromHand(Hand hand)
        {
            PlayerFramesSet ret = new PlayerFramesSet();

            // Only players who are not sitting out get a frame. At this point, hole cards are kept
            // for the hero alone.
            foreach (var playerInHand in hand.Players.Where(x => x.IsSittingOut== false))
            {
                var pf = new PlayerFrame
                {
                    Player = PlayerInfo.FromPlayerInHand(playerInHand),
                    PocketCards = playerInHand.IsHero ? playerInHand.PocketCards : null,
                    Stacksize = playerInHand.InitialStacksize
                };
                ret.PlayerFrames.Add(pf);

                // The ante is taken out first and clamped at zero, e.g. a stack of 100 and an ante
                // of 1 leave 99.
                if (hand.HasAnte)
                    pf.Stacksize = System.Math.Max(0 ,pf.Stacksize - hand.Ante);

                if (playerInHand.PostedBigBlindFirst || playerInHand.PostedBigBlindOutOfQueue)
                {
                    // The blind is capped at the remaining stack, so a short stack posts all-in:
                    // with 1.5 left and a big blind of 2, the bet and the deduction are both 1.5
                    // and the stack reaches 0.
                    var bbAmount = System.Math.Min(hand.BBAmount, pf.Stacksize);
                    pf.BetAmount = bbAmount;

                    // action is not known preflop, because it may be a blind post before or after call or raise
                    pf.Stacksize -= bbAmount;
                }

                // The checks run big blind, then small blind, then straddle, so a later post
                // overwrites BetAmount rather than adding to it.
                if (playerInHand.PostedSmallBlindFirst)
                {
                    var sbAmount = System.Math.Min(hand.SBAmount, pf.Stacksize);
                    pf.BetAmount = sbAmount;

                    // action is not known preflop, because it may be a blind post before or after call or raise
                    pf.Stacksize -= sbAmount;
                }

                if (playerInHand.PostedSmallBlindOutOfQueue)
                {
                    // An out-of-queue small blind comes off the stack but is not added to
                    // BetAmount.
                    pf.Stacksize -= System.Math.Min(hand.SBAmount, pf.Stacksize);
                }

                // Straddle
                if (playerInHand.PostedStraddle)
                {
                    var straddleAmount = System.Math.Min(hand.Straddle, pf.Stacksize);
                    pf.BetAmount = straddleAmount;

                    // action is not known preflop, because it may be a blind post before or after call or raise
                    pf.Stacksize -= straddleAmount;
                }

                // Partial hands stop here, so ReturnedBet, PotWon and the cards of non-hero
                // players stay unset.
                if (hand.IsPartial)
                    continue;

                pf.ReturnedBet = playerInHand.ReturnedBet;
                pf.PotWon = playerInHand.PotWonAtSd;
                pf.PocketCards = playerInHand.PocketCards;
            }

            foreach (var street in hand.StreetDatas)
            {
                // Every street after preflop starts with zero bets and an unknown street action.
                // Preflop keeps the posted blinds as bets.
                if (street.Street != Streets.Preflop)
                    ret.PlayerFrames.ForEach(x =>
                                             {
                                                 x.BetAmount = 0;
                                                 x.LastActionOnStreet = new LiveActionType(null);
                                             });

                foreach (var action in street.Actions)
                {
                    // Each action's nickname must match a frame. The matched frame gets both
                    // last-action fields and moves the invested amount from its stack to its bet.
                    PlayerFrame pf = ret.FindPlayerFrame(action.Nickname);
                    pf.LastAction = new LiveActionType(action.Type);
                    pf.LastActionOnStreet = new LiveActionType(action.Type);
                    pf.Stacksize -= action.AmountInvestedByAction;
                    pf.BetAmount += action.AmountInvestedByAction;
                }
                
            }
            return ret;
        }

        public PlayerFramesSet Clone()
        {
            return new PlayerFramesSet
                   {
                       PlayerFrames = PlayerFrames.ToList(x => x.Clone())
                   };
        }

        public void RemovePlayer(PlayerInfo player)
        {
            // Every frame whose player IsSame as the given one is removed. If none match, the list
            // is left unchanged.
            PlayerFrames.RemoveAll(x => x.Player.IsSame(player));
        }
    }
}
