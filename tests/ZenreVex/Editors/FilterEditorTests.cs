using System.Collections.Generic;
using Xunit;
using ZenreVex.Common;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Editors
{
    // The filter editor shows each action of a filter row as the player's or a villain's action
    // and writes it back as the same action type and actor.
    public class FilterEditorTests
    {
        [Fact]
        public void ActionKindsRoundTripWithTheirActor()
        {
            Assert.Equal(FilterActionTypes.VillainRaises, FilterActionTypesHelper.GetType(ActionTypes.Raise, false));
            Assert.Equal(FilterActionTypes.PlayerChecks, FilterActionTypesHelper.GetType(ActionTypes.Check, true));

            foreach (FilterActionTypes type in System.Enum.GetValues(typeof(FilterActionTypes)))
            {
                ActionTypes action = FilterActionTypesHelper.GetActionType(type);
                bool isPlayers = FilterActionTypesHelper.IsPlayersAction(type);
                Assert.Equal(type, FilterActionTypesHelper.GetType(action, isPlayers));
            }
        }

        // A street's details are stored only when they differ from the default (2 to 10 players,
        // any pot); the action tab listens to IsDefaultChanged to grey the street out.
        [Fact]
        public void StreetDetailsTellWhenTheyStopBeingDefault()
        {
            var details = new StreetDetailsViewModel(new StreetDetails(), Streets.Flop, true);
            int changes = 0;
            details.IsDefaultChanged += () => changes++;

            Assert.True(details.IsDefault);

            details.InitialPotRange.Left = 10;
            Assert.False(details.IsDefault);
            Assert.Equal(1, changes);
            Assert.Equal(10, details.GetModel(new StreetDetails()).InitialPotRange.Left);

            details.InitialPotRange.Left = 0;
            Assert.True(details.IsDefault);
            Assert.Equal(2, changes);
        }
    }
}
