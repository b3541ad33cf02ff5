/*
 * Runs the alias notes, statistics and regular caches against a real JSON alias repository kept in
 * a throwaway directory. An alias is saved with one player, the caches are read, and then an
 * edited alias with the same id is saved through the registered repository. The test expects every
 * cache to follow that save. The test swaps the process-wide repository and working directory, and
 * puts both back when it ends.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Database
{
    // An alias's notes, statistics and regular/fish answer are its players' ones, kept in caches: a
    // player added to the alias in the aliases' settings reaches them, and the alias's own notes
    // save on a fresh install.
    public class AliasCachesTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance, and xUnit builds one instance per test, so parallel or
        /// repeated runs never share a directory.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "alias-caches-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor changes it, so Dispose can restore it.
        /// </summary>
        private readonly string oldDir = Environment.CurrentDirectory;
        /// <summary>
        /// Captured before the test registers its own repository, so Dispose can put the shared one
        /// back for later tests.
        /// </summary>
        private readonly Repository<PlayerAlias> registered = ObjectRepository.Get<Repository<PlayerAlias>>();

        public AliasCachesTests()
        {
            Directory.CreateDirectory(dir);
            // Code that saves relative to the working directory now writes into the temporary
            // directory.
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            Workflow.RegisterInstance(registered);
            // The working directory is moved back before the recursive delete, so the removed
            // directory is no longer in use.
            Environment.CurrentDirectory = oldDir;
            Directory.Delete(dir, true);
        }

        private static void AddNote(PlayerNotesProvider provider, NicknameRoom player, string group)
        {
            PlayerNotes notes = provider.GetNotes(player);
            notes.Notes.Add(new Note { Id = Guid.NewGuid(), NoteGroupName = group });
            provider.SaveNotes(notes);
        }

        [Fact]
        public void APlayerAddedToTheAliasReachesItsNotesAndStatisticsAndItsNotesSave()
        {
            var repository = new Repository<PlayerAlias>(new SaveLoadObjectJson(), dir, ".alias", Path.Combine(dir, "bin"));
            // Registering the repository is what lets the later SaveEntity on a new object reach
            // it and the caches built on it.
            Workflow.RegisterInstance(repository);
            NicknameRoom fish = "fish".ToNicknameRoom(Rooms.PokerStars), whale = "whale".ToNicknameRoom(Rooms.PokerStars);
            var alias = new PlayerAlias { Id = 7, Name = "same guy" };
            alias.Players.Add(fish);
            repository.AddObject(alias);
            var playerNotes = new PlayerNotesProvider();
            AddNote(playerNotes, fish, "fish's");
            // Whale gets a note too but is not yet in the alias, so only fish's note may show at
            // first.
            AddNote(playerNotes, whale, "whale's");
            var aliasNotes = new AliasNotesProvider(playerNotes);
            var aliasPsd = new AliasPsdCache(new DataView.PlayerPickerTests.Statistics());
            Assert.Equal(new[] { "fish's" }, aliasNotes.GetItem(7).Notes.Select(x => x.NoteGroupName));
            Assert.Equal(new[] { fish }, aliasPsd.GetAliasPsd(7).AliasPlayers);
            var regHelper = new RegHelper();
            // A cached regular/fish answer for alias 7 that the alias save is expected to drop.
            regHelper._aliasCache[7] = true;

            // A separate object with the same id, so the caches can only learn of whale through
            // the save, not through shared references.
            var edited = new PlayerAlias { Id = 7, Name = "same guy" };
            edited.Players.AddRange(new[] { fish, whale });
            edited.SaveEntity();

            PlayerNotes notes = aliasNotes.GetItem(7);
            Assert.Equal(new[] { "fish's", "whale's" }, notes.Notes.Select(x => x.NoteGroupName));
            Assert.Equal(new[] { fish, whale }, aliasPsd.GetAliasPsd(7).AliasPlayers);
            Assert.False(regHelper._aliasCache.ContainsKey(7));
            notes.Notes.RemoveAt(0);
            aliasNotes.SaveNotes(notes);
            // A new provider over the same player notes still sees the removal, so the alias's
            // save reached the players' notes.
            Assert.Equal(new[] { "whale's" }, new AliasNotesProvider(playerNotes).GetItem(7).Notes.Select(x => x.NoteGroupName));
        }
    }
}
