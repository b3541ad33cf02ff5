/*
 * Checks that ConfigPlayerAliasesViewModel saves aliases through the Repository<PlayerAlias>
 * registered with Workflow. The test builds a repository with three aliases, wraps them in view
 * models, saves once with nothing removed, then removes one alias and saves again.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Common
{
    public class ConfigPlayerAliasesViewModelTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temporary folder for the repository files, and Dispose
        /// deletes it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "aliases-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        // Until an alias is added or removed only changed aliases are written; once the list has
        // changed, Save drops from the repository every alias that is gone or has no players.
        [Fact]
        public void RemovingAnAliasMakesSaveDeleteTheAliasesNotKept()
        {
            var repository = new Repository<PlayerAlias>(new SaveLoadObjectJson(), dir, ".alias", Path.Combine(dir, "bin"));
            var withPlayer = new PlayerAlias { Id = 1, Name = "with player" };
            withPlayer.Players.Add("hero".ToNicknameRoom(Rooms.PokerStars));
            var empty = new PlayerAlias { Id = 2, Name = "empty" };
            var removed = new PlayerAlias { Id = 3, Name = "removed" };
            removed.Players.Add("villain".ToNicknameRoom(Rooms.PokerStars));
            repository.AddObject(withPlayer);
            repository.AddObject(empty);
            repository.AddObject(removed);
            // The view model finds the repository through Workflow, so the repository must be
            // registered before the view model is created.
            Workflow.RegisterInstance(repository);

            var viewModel = new ConfigPlayerAliasesViewModel();
            viewModel.Aliases = new ObservableCollection<PlayerAliasViewModel>(
                repository.ListObjects.Select(x => new PlayerAliasViewModel(x)));
            viewModel.Save();
            // With nothing added or removed, the first save keeps all three aliases, even the one
            // with no players.
            Assert.Equal(new[] { 1, 2, 3 }, repository.ListObjects.Select(x => x.Id));

            viewModel.RemoveAliasCommand.Execute(viewModel.Aliases.Last());
            viewModel.Save();
            // Alias 3 was removed and alias 2 has no players, so only alias 1 remains.
            Assert.Equal(new[] { 1 }, repository.ListObjects.Select(x => x.Id));
        }
    }
}
