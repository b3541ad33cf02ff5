/*
 * Builds a Hand as a parser would and runs Hand.Process on it for statistics tests. The
 * constructor seats the players; Hero, Cards, Stack and Wins edit one player found by nickname;
 * each street method appends a StreetData parsed from short action text; Process passes the
 * nicknames to treat as regulars.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Statistics
{
    /// <summary>
    /// A NL 0.10/0.25 cash hand as a parser hands it to Hand.Process: players in seat order (the
    /// last two post the blinds, the one before them deals), stacks of 25, and the streets'
    /// actions as "nick raises 0.75" (a raise to its total, a call by what it adds).
    /// </summary>
    internal sealed class TestHand
    {
        private readonly Hand _hand;

        public TestHand(params string[] seats)
        {
            // Seat numbers start at 1; with six names the fourth deals and the last two post the
            // blinds, and with fewer than three names no one is marked dealer. The game type comes
            // from the global configuration at construction.
            _hand = new Hand
            {
                Room = Rooms.PokerStars,
                Currency = Currencies.Dollar,
                BBAmount = 0.25,
                SBAmount = 0.1,
                TableSize = 6,
                DatePlayed = new DateTime(2024, 5, 1, 12, 0, 0),
                GameTypeOption = ConfigGameTypes.I.FirstGameType,
                Players = seats.Select((x, i) => new PlayerInHand
                {
                    Nickname = x,
                    SeatNmb = i + 1,
                    InitialStacksize = 25,
                    IsDealer = i == seats.Length - 3,
                    PostedSmallBlindFirst = i == seats.Length - 2,
                    PostedBigBlindFirst = i == seats.Length - 1
                }).ToList(),
                StreetDatas = new List<StreetData>()
            };
        }

        public TestHand Hero(string nickname, string cards)
        {
            _hand.Heroname = nickname;
            _hand.HasHero = true;
            // The nickname must be one of the seats given to the constructor, since the hero
            // player is looked up among them.
            _hand.HeroPlayer = _hand.FindPlayer(nickname);
            return Cards(nickname, cards);
        }

        public TestHand Cards(string nickname, string cards)
        {
            _hand.FindPlayer(nickname).PocketCards = cards.TryParsePocketCards();
            return this;
        }

        public TestHand Stack(string nickname, double stack)
        {
            _hand.FindPlayer(nickname).InitialStacksize = stack;
            return this;
        }

        public TestHand Preflop(params string[] actions) => Street(Streets.Preflop, null, actions);

        public TestHand Flop(string cards, params string[] actions) => Street(Streets.Flop, cards, actions);

        public TestHand Turn(string card, params string[] actions) => Street(Streets.Turn, card, actions);

        public TestHand River(string card, params string[] actions) => Street(Streets.River, card, actions);

        /// <summary>
        /// The pot the player collects.
        /// </summary>
        public TestHand Wins(string nickname, double amount)
        {
            _hand.FindPlayer(nickname).PotWonAtSd = amount;
            return this;
        }

        public Hand Process(params string[] regs)
        {
            return _hand.Process(new Regs(regs));
        }

        private TestHand Street(Streets street, string cards, string[] actions)
        {
            // Streets are appended in call order; a null cards string leaves the street with no
            // board cards, as on preflop.
            var data = new StreetData { Street = street, StreetBoardCards = cards?.GetCards() };
            foreach (string[] words in actions.Select(x => x.Split(' ')))
            {
                // The verb loses its trailing s and matches the enum case-insensitively, so
                // "calls" reads as Call, and an unknown verb makes Enum.Parse throw; nicknames
                // cannot contain spaces, since the text is split on them.
                var type = (ActionTypes)Enum.Parse(typeof(ActionTypes), words[1].TrimEnd('s'), true);
                // A missing amount counts as 0 and is parsed with the invariant culture, so "0.75"
                // reads alike on every locale; every action is marked not all-in.
                data.Actions.Add(ActionInHand.FromParsedData(new ActionParsedData
                {
                    Nickname = words[0],
                    Type = type,
                    Amount = words.Length > 2 ? double.Parse(words[2], CultureInfo.InvariantCulture) : 0,
                    IsAllin = false,
                    Street = street
                }));
            }

            _hand.StreetDatas.Add(data);
            return this;
        }

        private sealed class Regs : IRegHelper
        {
            private readonly string[] _regs;

            public Regs(string[] regs) => _regs = regs;

            /// <summary>
            /// Any listed nickname counts as a regular whatever the room and game type; lookups by
            /// alias never do.
            /// </summary>
            public bool IsReg(string nickname, Rooms room, GameTypeOption gameType) => _regs.Contains(nickname);

            public bool IsReg(int aliasId, GameTypeOption gameTypeOption) => false;
        }
    }
}
