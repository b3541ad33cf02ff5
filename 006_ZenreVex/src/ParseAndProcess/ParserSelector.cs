/*
 * Maps rooms to hand-history parser instances and back, and finds which parser accepts a given
 * text. Each lookup creates a fresh parser object. Detection probes the parsers in a fixed order
 * and returns the first whose CanParse accepts the text. The three-argument GetParser first tries
 * a candidate from the caller. GetRoom reverses GetParserOrNull, except that PokerMaster also
 * yields a PokerStarsParser, which GetRoom reports as PokerStars.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class ParserSelector
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IHHParser GetParser(StringBuilder hh, IList<string> strokes, IHHParser firstParserToTest)
        {
            // firstParserToTest must not be null. When it accepts the text, that same instance is
            // returned rather than a new one.
            if (firstParserToTest.CanParse(hh, strokes))
                return firstParserToTest;

            return GetParser(hh, strokes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IHHParser GetParser(Rooms room)
        {
            // Rooms that GetParserOrNull maps to null become an InvalidOperationException naming
            // the room.
            return GetParserOrNull(room) ?? throw new InvalidOperationException($"No parser for room {room}");
        }

        /// <summary>
        /// The room's parser; null for a room without one (its hands come converted into another
        /// room's text).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IHHParser GetParserOrNull(Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                // PokerMaster hands are written as PokerStars text (PokerStarsLiveHhConverter).
                case Rooms.PokerMaster:
                    return new PokerStarsParser();

                case Rooms.Pacific:
                    return new PacificParser();

                case Rooms.PartyPoker:
                    // Both creation sites pass false to PartyPokerParser, so lookup by room and
                    // detection build the same configuration.
                    return new PartyPokerParser(false);

                case Rooms.IPoker:
                    return new IPokerParser();

                case Rooms.Winamax:
                    return new WinamaxParser();

                case Rooms.WinningPokerNetwork:
                    return new WPNParser();

                default:
                    return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rooms GetRoom(IHHParser parser)
        {
            // Type patterns also match derived types, and the first matching case wins.
            switch (parser)
            {
                case PokerStarsParser _:
                    return Rooms.PokerStars;

                case PacificParser _:
                    return Rooms.Pacific;

                case PartyPokerParser _:
                    return Rooms.PartyPoker;

                case IPokerParser _:
                    return Rooms.IPoker;

                case WinamaxParser _:
                    return Rooms.Winamax;

                case WPNParser _:
                    return Rooms.WinningPokerNetwork;
            }
            // Any other IHHParser ends here, and so does null, because type patterns never match
            // null.
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IHHParser GetParser(StringBuilder hh, IList<string> strokes)
        {
            // Order decides the result when more than one CanParse accepts the same text.
            // PokerStars is tested first and IPoker last, so text that both accept goes to
            // PokerStarsParser.
            var parser = new PokerStarsParser();
            if (parser.CanParse(hh, strokes))
                return parser;
            var parser2 = new PacificParser();
            if (parser2.CanParse(hh, strokes))
                return parser2;
            var parser3 = new PartyPokerParser(false);
            if (parser3.CanParse(hh, strokes))
                return parser3;
            var parser4 = new WinamaxParser();
            if (parser4.CanParse(hh, strokes))
                return parser4;
            var parser5 = new WPNParser();
            if (parser5.CanParse(hh, strokes))
                return parser5;
            var parser6 = new IPokerParser();
            if (parser6.CanParse(hh, strokes))
                return parser6;
            return null;
        }
    }
}
