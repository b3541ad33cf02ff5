/*
 * Saves notes through a repository that writes one protobuf file per key in a temporary folder. A
 * second repository then reads them back, showing that values survive on disk and that a later
 * save for a key replaces the earlier one. The test also checks that every save is announced on
 * the shared event aggregator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Common.CompositeEvents;
using ProtoBuf;
using Xunit;

namespace CalsaLia.Tests.Common
{
    public class KeyValueRepositoryTests : IDisposable
    {
        [ProtoContract]
        public class Note
        {
            [ProtoMember(1)] public string Player;
            [ProtoMember(2)] public string Text;
        }

        /// <summary>
        /// A fresh folder per test instance, removed in Dispose.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "h002-kv-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        private KeyValueRepository<string, Note> NewRepository()
        {
            // Files take the .note extension, and the last argument maps each key to itself.
            var saveLoad = new KeyValueRepositorSaveLoad<string, Note>(dir, ".note", new SaveLoadObjectProto(), key => key);
            // A note's key is its Player.
            return new KeyValueRepository<string, Note>(saveLoad, note => note.Player);
        }

        [Fact]
        public void SavedValuesAreAnnouncedAndLoadBackUnderTheirKeys()
        {
            var saved = new List<Note>();
            // Kept in a local because a plain Subscribe holds the handler weakly; GC.KeepAlive at
            // the end stops it being collected before the saves are announced.
            Action<Note> handler = saved.Add;
            Workflow.EventAggregator.GetEvent<ObjectSaved<Note>>().Subscribe(handler);

            KeyValueRepository<string, Note> repository = NewRepository();
            repository.Save(new Note { Player = "alice", Text = "tight" });
            // A key containing a colon must still come back under the same key.
            repository.Save(new Note { Player = "bob:1", Text = "loose" });
            repository.Save(new Note { Player = "alice", Text = "very tight" });

            // A new repository has nothing in memory, so LoadAll proves the values were written to
            // disk.
            KeyValueRepository<string, Note> reloaded = NewRepository();
            reloaded.LoadAll();

            Assert.Equal(new[] { "alice", "bob:1" }, reloaded.Values.Keys.OrderBy(x => x));
            Assert.Equal("very tight", reloaded.Get("alice").Text);
            Assert.Null(reloaded.Get("carol"));
            // Three saves give three announcements, the overwrite of alice included.
            Assert.Equal(3, saved.Count);
            GC.KeepAlive(handler);
        }
    }
}
