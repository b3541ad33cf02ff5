/*
 * Checks the line readers. PlayerSeatReader splits a seat line into seat, nickname and stack.
 * StrokesReader walks a list of lines, binds each action line to a known player and runs triggers
 * on lines with a given start.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Parse
{
    public class ReaderTests
    {
        [Fact]
        public void SeatLineGivesSeatNicknameAndStack()
        {
            // The nickname keeps its own parentheses. The stack comes from the last pair, with the
            // dollar sign and the thousands comma dropped, so 1,250.50 becomes 1250.5.
            var player = new PlayerSeatReader().ReadPlayerOnSeat(new StringReader("Seat 3: Bob (Smith) ($1,250.50 in chips)"), true);

            Assert.Equal(3, player.SeatNmb);
            Assert.Equal("Bob (Smith)", player.Nickname);
            Assert.Equal(1250.5, player.Stacksize);
        }

        // A nickname that begins another one must not take the longer player's lines.
        [Fact]
        public void ActionLinesGoToTheLongestMatchingPlayer()
        {
            var lines = new List<string> { "Bobby: raises 20", "Bob: calls 20", "*** FLOP *** [Ah Kd 2c]" };
            var bob = new PlayerParsedData { Nickname = "Bob" };
            var bobby = new PlayerParsedData { Nickname = "Bobby" };
            var reader = new StrokesReader(lines).BindPlayers(new List<PlayerParsedData> { bob, bobby });

            // Actions are read up to the first "***" line. Skip(2) steps over the ": " after the
            // matched nickname before the action type is read.
            var actions = reader.ActionStrokesUntil(r => r.Stroke.StartsWith("***"))
                .Select(a => { a.Reader.Skip(2); return a.ReadActionType(); })
                .ToList();

            Assert.Equal(new[] { bobby, bob }, actions.Select(a => a.Player));
            Assert.Equal(new ActionTypes?[] { ActionTypes.Raise, ActionTypes.Call }, actions.Select(a => a.Action.Type));
            // The line that ended the loop is not consumed, so the reader still stands on the flop
            // line.
            Assert.Equal("*** FLOP *** [Ah Kd 2c]", reader.CurrentStroke);
        }

        // A trigger runs once, against the line the reader is leaving.
        [Fact]
        public void TriggerRunsOnceOnTheLineItNames()
        {
            var lines = new List<string> { "a", "*** SUMMARY ***", "b", "*** SUMMARY ***", "c" };
            var seen = new List<int>();
            // Index is the line's zero-based position in the list.
            var reader = new StrokesReader(lines).OnStartsWith("***", r => seen.Add(r.Index));

            reader.ReadToEnd();

            // Both summary lines start with "***", yet only index 1 is recorded.
            Assert.Equal(new[] { 1 }, seen);
            // After ReadToEnd no line is left, so ReadStroke reports false.
            Assert.False(reader.ReadStroke());
        }
    }
}
