/*
 * Keeps in memory the auto-imported hands of every seated player, keyed by nickname and room. The
 * constructor subscribes OnHandImported to HandAutoImported, and each imported hand goes to the
 * front of each of its players' lists. A query resolves an alias to its players and merges their
 * lists. It removes repeats, sorts by DatePlayed newest first and then takes the count. One lock
 * covers both the writes and the reads.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.DataView;

namespace ZenreVex.Import
{
    /// <summary>
    /// The recent hands of a player or an alias, newest first.
    /// </summary>
    public interface ILastHandsProvider
    {
        IEnumerable<Hand> GetLastHands(PlayerAliasKey player, int count);

        IEnumerable<Hand> GetLastHandsKnownCards(PlayerAliasKey player, int count);
    }

    /// <summary>
    /// Keeps the auto-imported hands of each player, newest first, as UncheckedHandsService keeps
    /// the unchecked ones.
    /// </summary>
    public class LastHandsProvider : ILastHandsProvider
    {
        /// <summary>
        /// Nothing in this class removes a hand from these lists.
        /// </summary>
        readonly Dictionary<NicknameRoom, List<Hand>> lastHands = new Dictionary<NicknameRoom, List<Hand>>();
        readonly object syncRoot = new object();

        public LastHandsProvider()
        {
            // Subscribes in the constructor, so only hands imported after this instance exists are
            // kept.
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandImported);
        }

        public IEnumerable<Hand> GetLastHands(PlayerAliasKey player, int count)
        {
            // ToList turns the taken hands into a fixed list.
            return GetHands(player, null).Take(count).ToList();
        }

        /// <summary>
        /// Only the hands in which the player's cards are known.
        /// </summary>
        public IEnumerable<Hand> GetLastHandsKnownCards(PlayerAliasKey player, int count)
        {
            return GetHands(player, p => p.IsCardsKnown).Take(count).ToList();
        }

        IEnumerable<Hand> GetHands(PlayerAliasKey player, System.Func<PlayerInHand, bool> playerCondition)
        {
            IEnumerable<NicknameRoom> players;
            if (player.IsAlias)
            {
                PlayerAlias alias = player.AliasId.GetEntity<PlayerAlias>();
                // An alias id that resolves to no entity gives an empty result, not an error.
                players = alias == null ? Enumerable.Empty<NicknameRoom>() : alias.Players;
            }
            else
            {
                players = new[] {player.SinglePlayer};
            }

            // ToList runs inside the lock. Because the LINQ chain is lazy, enumerating it after
            // the lock was released could overlap with OnHandImported writing to the lists.
            lock (syncRoot)
            {
                // The same Hand object is inserted into the list of every player in it. Distinct
                // therefore returns a hand that holds two of the alias's players only once.
                return players.SelectMany(x => ((IEnumerable<Hand>) lastHands.GetValue(x) ?? Enumerable.Empty<Hand>())
                                  .Where(hand => playerCondition == null || playerCondition(hand.FindPlayer(x.Nickname))))
                              .Distinct()
                              .OrderByDescending(hand => hand.DatePlayed)
                              .ToList();
            }
        }

        void OnHandImported(Hand hand)
        {
            // Null hands are ignored.
            if (hand == null)
                return;
            lock (syncRoot)
            {
                foreach (var playerInHand in hand.Players)
                {
                    // Inserting at index 0 keeps each list newest-imported first. The order
                    // returned to callers still comes from the DatePlayed sort.
                    lastHands.AddOrInsertToList(new NicknameRoom {Nickname = playerInHand.Nickname, Room = hand.Room}, 0, hand);
                }
            }
        }
    }
}
