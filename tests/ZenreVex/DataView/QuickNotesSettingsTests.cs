/*
 * Saves one note group's quick notes through the settings view model into a file-backed
 * repository, then reads them back through a second repository to check that only non-blank notes
 * survive. Each test instance writes under its own temporary folder, which Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.DataView;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // The quick notes settings window saves the notes of one note group; blank ones are dropped.
    public class QuickNotesSettingsTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps repeated or parallel runs from reading each other's files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "w3-quicknotes-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        private QuickNotesRepository NewRepository()
        {
            // Every repository built here points at the same folder and extension, so one can read
            // what another wrote.
            return new QuickNotesRepository(new KeyValueRepositorSaveLoad<Guid, NoteGroupQuickNotes>(dir, ".qn", new SaveLoadObjectProto(), key => key.ToString("N")));
        }

        [Fact]
        public void SavedNotesLoadBackUnderTheirGroupWithoutBlankOnes()
        {
            Workflow.RegisterInstance(NewRepository());
            var groupId = Guid.NewGuid();
            var model = new NoteGroupQuickNotes
            {
                GroupId = groupId,
                QuickNotes = new List<QuickNote> { new QuickNote { Text = "3bets light" }, new QuickNote { Text = "  " }, new QuickNote { Text = "calls down" } }
            };

            // Nothing but the model is passed in, so Save has to reach the repository registered
            // with Workflow just above.
            new QuickNotesSettingsViewModel(model).Save();

            // A second repository that reads from disk shows the notes were written to disk, not
            // only held in memory.
            QuickNotesRepository reloaded = NewRepository();
            reloaded.LoadAll();
            Assert.Equal(new[] { "3bets light", "calls down" }, reloaded.Get(groupId).QuickNotes.Select(x => x.Text));
        }
    }
}
