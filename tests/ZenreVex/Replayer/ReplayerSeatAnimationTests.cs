using System.Collections.Generic;
using System.Windows;
using Xunit;
using ZenreVex.Replayer;

namespace CalsaLia.Tests.ZenreVex.Replayer
{
    public class ReplayerSeatAnimationTests
    {
        // The seat steps as ReplayerHandViewModel.SetHandState steps it (whose window type Mono
        // can't load): the seat's own actions are shown once, its fold drops the cards and a step
        // back over it shows them again; the seat that acted is the active one.
        [Fact]
        public void SeatAnnouncesItsActionsFoldAndActivity()
        {
            List<ReplayerHandState> states = ReplayerHandStatesBuilder.GetHandStates(ReplayerHandStatesBuilderTests.RaisedPotWithFlop());
            int b = states[0].Seats.FindIndex(x => x.Nickname == "b");
            var seat = new ReplayerSeatViewModel(states[0].Seats[b], null, 2, null);
            var heard = new List<string>();
            seat.ActionAnimated += type => heard.Add(type.ToString());
            seat.FoldAnimated += () => heard.Add("fold");
            seat.FoldBackAnimated += () => heard.Add("fold back");
            seat.IsActiveAnimated += () => heard.Add(seat.IsActive ? "active" : "inactive");

            for (int i = 1; i < states.Count; i++)
            {
                seat.SetState(states[i].Seats[b]);
                seat.AnimateStateSwitchToNext(states[i - 1].Seats[b], states[i].Seats[b]);
            }
            Assert.Equal(new[] { "active", "Post", "inactive", "active", "Call", "inactive", "active", "Fold", "fold" }, heard);

            heard.Clear();
            for (int i = states.Count - 1; i > 0; i--)
            {
                seat.SetState(states[i - 1].Seats[b]);
                seat.AnimateStateSwitchToPrevious(states[i].Seats[b], states[i - 1].Seats[b]);
            }
            Assert.Equal(new[] { "inactive", "fold back", "active", "inactive", "active", "inactive" }, heard);
        }

        // Chips come back from the pot only to a seat that has a bet; only a winner takes chips at the end.
        [Fact]
        public void ChipsComeBackFromThePotAndGoToTheWinner()
        {
            var seat = new ReplayerSeatViewModel(new ReplayerSeatState { Nickname = "b" }, null, 2, null);
            var heard = new List<string>();
            seat.ChipsToPotBackAnimated += point => heard.Add("back " + seat.ChipsAmount);
            seat.ChipsToWinnerAnimated += (chips, shown) => heard.Add("won " + chips);

            seat.RaiseChipsToPotBackAnimated(new Point(1, 1));
            seat.RaiseChipsToWinnerAnimated(0, 1);
            seat.SetState(new ReplayerSeatState { Nickname = "b", BetAmount = 3, BetAmountInBB = 3 });
            seat.RaiseChipsToPotBackAnimated(new Point(1, 1));
            seat.RaiseChipsToWinnerAnimated(10, 2);

            Assert.Equal(new[] { "back 3", "won 10" }, heard);
            Assert.Equal(10, seat.ChipsAmount);
        }
    }
}
