/*
 * Checks how poker table-state messages become the actions of one hand. PlayedHand builds a full
 * four-player hand as a series of SCGameRoomStateChange snapshots from a TableStates builder.
 * Those snapshots are fed into the live-data flow manager, with and without the post-processor,
 * and into the game flow manager. A start message also goes through packet fragments,
 * concatenation and deserialization before it reaches a fresh flow manager. The last tests check
 * that states are ignored before a start, and refused after it when they belong to another user or
 * repeat the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Helpers;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using JalriVo;
using JalriVo.LiveActions;
using Xunit;
using static CalsaLia.Tests.PokerMasterCore.PacketFixtures;
using static CalsaLia.PokerMasterCore.Packets.HandStates;
using static CalsaLia.PokerMasterCore.Packets.UserGameStates;

namespace CalsaLia.Tests.PokerMasterCore
{
    public class HandConversionTests
    {
        /// <summary>
        /// Board card ids that each state carries. Turn and River repeat the earlier cards, so each
        /// state holds the whole board so far.
        /// </summary>
        private static readonly int[] Flop = { 12, 25, 5 };
        private static readonly int[] Turn = { 12, 25, 5, 50 };
        private static readonly int[] River = { 12, 25, 5, 50, 0 };

        /// <summary>
        /// Each test makes its own manager, because the manager keeps the hand it has started
        /// between calls.
        /// </summary>
        private static LiveDataFlowManager<SCGameRoomStateChange> FlowManager()
        {
            var session = new PokerMasterSessionService(null, new PassThroughDecryptor(), null);
            return new LiveDataFlowManager<SCGameRoomStateChange>(new PMHandLiveActionConverterFactory(session));
        }

        /// <summary>
        /// State deep-clones the players, so later Act calls do not change a snapshot already
        /// yielded. Bets are totals for the street: Cid's call to 6 over his posted blind of 2 is
        /// expected as "call 4".
        /// </summary>
        private static IEnumerable<SCGameRoomStateChange> PlayedHand()
        {
            var t = new TableStates();
            yield return t.State(ROOM_GAME_STATE_GameStart);
            yield return t.Act("Hero", USER_GAME_STATE_RAISE, 6).State(ROOM_GAME_STATE_PreFlop);
            yield return t.Act("Ann", USER_GAME_STATE_FOLD, 0).Act("Bob", USER_GAME_STATE_FOLD, 1).State(ROOM_GAME_STATE_PreFlop);
            yield return t.Act("Cid", USER_GAME_STATE_CALL, 6).State(ROOM_GAME_STATE_PreFlop);
            yield return t.NewStreet().Act("Cid", USER_GAME_STATE_CHECK, 0).State(ROOM_GAME_STATE_Flop, Flop);
            yield return t.Act("Hero", USER_GAME_STATE_RAISE, 10).State(ROOM_GAME_STATE_Flop, Flop);
            yield return t.Act("Cid", USER_GAME_STATE_CALL, 10).State(ROOM_GAME_STATE_Flop, Flop);
            yield return t.NewStreet().Act("Cid", USER_GAME_STATE_CHECK, 0).Act("Hero", USER_GAME_STATE_CHECK, 0).State(ROOM_GAME_STATE_Turn, Turn);
            yield return t.NewStreet().Act("Cid", USER_GAME_STATE_RAISE, 30).State(ROOM_GAME_STATE_River, River);
            yield return t.Act("Hero", USER_GAME_STATE_CALL, 30).State(ROOM_GAME_STATE_River, River);
            // Cid's cards are set before the result state, so the result and showcard snapshots
            // both carry them.
            t.Show("Cid", 11, 24);
            // The pot is 93: 6 + 1 + 6 preflop (Bob folds his posted 1), 10 + 10 on the flop and
            // 30 + 30 on the river.
            yield return t.State(ROOM_GAME_STATE_Result, River, TableStates.Won(TableStates.HeroUuid, "Hero", 93));
            yield return t.State(ROOM_GAME_STATE_SHOWCARD, River);
        }

        /// <summary>
        /// Names are lower-cased because FOLD is another spelling of Fold.
        /// </summary>
        private static string Describe(ILiveAction action)
        {
            switch (action)
            {
                // A fold is expected as "2 fold " with nothing after the space, so its Amount
                // formats as empty.
                case ActionLive a: return $"{a.SeatNmb} {a.Type.ToString().ToLower()} {a.Amount}";
                case DealLive d: return $"{d.Street.ToString().ToLower()} {d.Board}";
                case SummaryLive s: return "summary " + string.Join(",", s.SummaryPlayerInfos.Select(x => $"{x.SeatNmb}:{x.PotWon}:{x.ShownCards}"));
                case ShowedCardsLive c: return $"{c.SeatNmb} shows {c.PoketCards}";
                case HandEndLive _: return "end";
            }

            // Any other action type shows up by its type name, so an unexpected action makes the
            // list comparison fail visibly.
            return action.GetType().Name;
        }

        [Fact]
        public void TheStatesOfAHandBecomeItsLiveActions()
        {
            var flow = FlowManager();
            LiveHandActions hand = null;
            foreach (var state in PlayedHand())
            {
                // Only the value returned for the last state is kept and checked.
                hand = flow.HandleLiveData(state, out _);
            }

            hand = new PMLiveActionsPostProcessor().Process(hand);

            var start = hand.StartHandLive;
            Assert.Equal(550010, hand.GameNumber);
            Assert.Equal(new[] { "1 Hero", "2 Ann", "3 Bob", "4 Cid" }, start.Seats.Select(x => $"{x.SeatNmb} {x.Nickname}"));
            // Seat numbers follow the message order: Ann is the dealer on 2, Bob the small blind
            // on 3 and Cid the big blind on 4.
            Assert.Equal(2, start.GetDealerSeatNmb());
            Assert.Equal(3, start.GetSmallBlindsSeatNmb());
            Assert.Equal(4, start.GetBigBlindSeatNmb());
            Assert.Equal("Hero", start.Hero.Nickname);
            Assert.Equal("AsAh", start.Hero.PocketCards);
            Assert.Equal("KcKd", start.GetPlayer(4).PocketCards);
            // The RAISE states on the flop and river are expected as bets, because no one had bet
            // before them on that street.
            Assert.Equal(new[]
            {
                "1 raise 6", "2 fold ", "3 fold ", "4 call 4",
                "flop AcAd7c", "4 check 0", "1 bet 10", "4 call 10",
                "turn AcAd7cKs", "4 check 0", "1 check 0",
                "river AcAd7cKs2c", "4 bet 30", "1 call 30",
                "summary 1:93:AsAh,4::KcKd", "1 shows AsAh", "4 shows KcKd", "end"
            }, hand.Actions.Select(Describe).ToArray());
            Assert.True(hand.IsEnded);
            hand.Verify();
        }

        [Fact]
        public void TheGameFlowManagerTurnsALiveHandIntoItsActions()
        {
            var flow = new global::ZenreVex.PokerMaster.PokerMasterGameFlowManager();
            var results = PlayedHand().SelectMany(x => flow.HandleSCState(x).ToList()).ToList();

            // The expected 12 equals the number of states PlayedHand yields.
            Assert.Equal(12, results.Count);
            Assert.Equal(new[]
            {
                "Preflop: Hero Raise 6, Ann Fold 0, Bob Fold 0, Cid Call 4",
                "Flop: Cid Check 0, Hero Bet 10, Cid Call 10",
                "Turn: Cid Check 0, Hero Check 0",
                "River: Cid Bet 30, Hero Call 30"
            }, results.Last().Hand.StreetDatas.Select(s => $"{s.Street}: " + string.Join(", ", s.Actions.Select(a => $"{a.Nickname} {a.Type} {a.Amount}"))));
        }

        [Fact]
        public void CapturedBytesOfAStartMessageBecomeTheStartOfAHand()
        {
            var body = Serialize(new TableStates().State(ROOM_GAME_STATE_GameStart));
            // The framed start message is split into pieces, and the test reads only the first two
            // fragments.
            var fragments = Fragments(Split(Frame(new SCPacket { ECmd = TEXAS_CMD.Cmd_SCGameRoomStateChange, Uuid = 77, Body = body }), 60), Now);
            var concat = new PokerMasterPacketConcatService(null);

            // The first fragment alone gives no packet, so only the second call's result is used.
            concat.TryParse(fragments[0]);
            var packet = concat.TryParse(fragments[1]);
            var state = ProtoHelperPM.TryDeserialize<SCGameRoomStateChange>(new PassThroughDecryptor().Decrypt(packet.Body, null));
            // The uuid is copied from the packet, because the flow manager refuses states of a
            // user other than the one that started the hand.
            state.Uuid = packet.Uuid;
            var hand = FlowManager().HandleLiveData(state, out bool changed);

            Assert.True(changed);
            Assert.Equal(550010, hand.GameNumber);
            Assert.Equal(4, hand.StartHandLive.Seats.Count);
            Assert.Equal("Hero", hand.StartHandLive.Hero.Nickname);
        }

        [Fact]
        public void TheSessionsHeroNameMarksTheHero()
        {
            var session = new PokerMasterSessionService(null, new PassThroughDecryptor(), null);
            // The state below is built for uuid 5, so the session's name for uuid 5 makes Ann, not
            // Hero, the hero.
            session.SetHeroname(5, "Ann");
            var converter = new PMHandLiveActionConverterFactory(session).Create();

            var start = (StartHandLive)converter.HandleStateChange(new TableStates().State(ROOM_GAME_STATE_GameStart, uuid: 5)).Single();

            Assert.True(start.FindPlayer("Ann").IsHero);
        }

        [Fact]
        public void StatesOfAnotherUserOrBeforeTheStartAreRefusedOrIgnored()
        {
            var flow = FlowManager();
            var t = new TableStates();

            // Before any start, a state gives no hand and reports no change.
            Assert.Null(flow.HandleLiveData(t.State(ROOM_GAME_STATE_PreFlop), out bool changed));
            Assert.False(changed);

            flow.HandleLiveData(t.State(ROOM_GAME_STATE_GameStart), out _);
            // After a start with uuid 77, a state for uuid 78 throws, and so does a second start.
            Assert.Throws<InvalidOperationException>(() => flow.HandleLiveData(t.State(ROOM_GAME_STATE_PreFlop, uuid: 78), out _));
            Assert.Throws<InvalidOperationException>(() => flow.HandleLiveData(t.State(ROOM_GAME_STATE_GameStart), out _));
        }

        [Fact]
        public void ActionsBeforeTheConverterSawTheStartAreRefused()
        {
            var converter = new PMHandLiveActionConverter(null);

            // ToList enumerates the result, so a lazily produced sequence throws inside
            // Assert.Throws rather than being left unread.
            Assert.Throws<InvalidOperationException>(() => converter.HandleStateChange(new TableStates().State(ROOM_GAME_STATE_Flop, Flop)).ToList());
        }
    }
}
