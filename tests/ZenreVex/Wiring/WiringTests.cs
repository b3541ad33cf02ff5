/*
 * Checks that separate parts of the program are joined up: the aliases page publishes saved and
 * deleted alias ids, a filter's actions tab becomes default again, and new player-dialog settings
 * record recent choices. The constructor puts a new event aggregator into Workflow for each test.
 * Dispose restores the earlier aggregator, clears the registered alias repository and deletes the
 * temporary folder, so no subscribers or files carry over between tests.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Common;
using Microsoft.Practices.Prism.Events;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Wiring
{
    // Jobs whose parts were there but not joined: an event nobody published or heard, a setting
    // with no default.
    public class WiringTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under the temp path, so repository files from
        /// different runs never meet.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "wiring-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the aggregator in
        /// place before the swap.
        /// </summary>
        private readonly IEventAggregator events = Workflow.EventAggregator;

        public WiringTests()
        {
            Workflow.EventAggregator = new EventAggregator();
        }

        public void Dispose()
        {
            Workflow.EventAggregator = events;
            Workflow.RegisterInstance<Repository<PlayerAlias>>(null);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        // Saving the aliases page tells the players list and the range research which aliases
        // changed and which were deleted.
        [Fact]
        public void SavingTheAliasesPageTellsOfChangedAndDeletedAliases()
        {
            var repository = new Repository<PlayerAlias>(new SaveLoadObjectJson(), dir, ".alias", Path.Combine(dir, "bin"));
            var kept = new PlayerAlias { Id = 1, Name = "kept" };
            kept.Players.Add("hero".ToNicknameRoom(Rooms.PokerStars));
            var removed = new PlayerAlias { Id = 2, Name = "removed" };
            removed.Players.Add("villain".ToNicknameRoom(Rooms.PokerStars));
            repository.AddObject(kept);
            repository.AddObject(removed);
            Workflow.RegisterInstance(repository);
            var saved = new List<int>();
            var deleted = new List<int>();
            // Passing true keeps the subscriptions strongly referenced, so the lambdas are still
            // alive when Save publishes.
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(x => saved.Add(x.Id), true);
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(x => deleted.Add(x.Id), true);

            var viewModel = new ConfigPlayerAliasesViewModel();
            viewModel.Aliases = new ObservableCollection<PlayerAliasViewModel>(repository.ListObjects.Select(x => new PlayerAliasViewModel(x)));
            // Alias 1 is changed by gaining a second player.
            viewModel.Aliases.First().Players.Add("fish".ToNicknameRoom(Rooms.PokerStars));
            // Alias 2 is removed from the page before saving.
            viewModel.RemoveAliasCommand.Execute(viewModel.Aliases.Last());
            viewModel.Save();

            // Only alias 1 is reported as saved, and only alias 2 as deleted.
            Assert.Equal(new[] { 1 }, saved);
            Assert.Equal(new[] { 2 }, deleted);
            // The stored alias 1 now holds both hero and fish.
            Assert.Equal(2, repository.GetById(1).Players.Count);
        }

        // Removing a row that holds the only action of the filter's actions tab leaves the tab
        // default again.
        [Fact]
        public void RemovingARowWithAnActionMakesTheActionsTabDefault()
        {
            var tab = new FilterActionTabViewModel(new Filter { Streets = new List<StreetFilterOptions>() }, new UndoRedoManager(), true, null);
            ActionRowViewModel row = tab.FlopOptions.ActionRows.First();
            // Adding one action makes the tab non-default first, so the last assertion shows a
            // real change back.
            row.AddNewActionCommand.Execute(FilterActionTypes.PlayerBets);
            Assert.False(tab.IsDefault);

            tab.FlopOptions.RemoveActionRowCommand.Execute(row);

            Assert.True(tab.IsDefault);
        }

        // On a fresh install the players dialog keeps the players and aliases last chosen, the
        // latest first.
        [Fact]
        public void FreshPlayerDialogSettingsKeepTheLastChoices()
        {
            var settings = new ConfigPlayerDialog();

            Assert.True(settings.OnPlayerSelected("hero".ToNicknameRoom(Rooms.PokerStars)));
            Assert.True(settings.OnPlayerSelected("villain".ToNicknameRoom(Rooms.PokerStars)));
            settings.OnAliasSelected(7);

            // Villain was chosen after hero, so villain comes first.
            Assert.Equal(new[] { "villain", "hero" }, settings.LastSelectedPlayers.Select(x => x.Nickname));
            Assert.Equal(new[] { 7 }, settings.LastSelectedAliasIds);
        }
    }
}
