/*
 * Exercises objects that save themselves to one file: a protobuf config that knows its own path,
 * how it announces a save, its deep clone, and what loading does with a missing or corrupt file.
 * It also covers registering a path for a plain class through Workflow and loading a type with no
 * registered path. The last cases show how TryLoadObject and LoadObject differ on a missing file,
 * and a JSON round trip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Common.CompositeEvents;
using ProtoBuf;
using Xunit;

namespace CalsaLia.Tests.Common
{
    public class SingleFileObjectTests : IDisposable
    {
        [ProtoContract]
        public class TestConfig : SingleFileObject<TestConfig>
        {
            [ProtoMember(1)] public int Number;
            [ProtoMember(2)] public string Name;
        }

        public class Settings
        {
            public List<int> Values = new List<int>();
        }

        /// <summary>
        /// Temporary folder for the tests that choose their own paths; TestConfig does not use it.
        /// </summary>
        private readonly string tempDir = Path.Combine(Path.GetTempPath(), "h002-" + Guid.NewGuid().ToString("N"));

        public SingleFileObjectTests()
        {
            Directory.CreateDirectory(tempDir);
            // TestConfig's file lies at its own Path rather than in tempDir, so it is deleted
            // before and after each test to keep the tests independent.
            File.Delete(new TestConfig().Path);
        }

        public void Dispose()
        {
            File.Delete(new TestConfig().Path);
            Directory.Delete(tempDir, true);
        }

        [Fact]
        public void SavedConfigLoadsBackAndSaveAnnouncesIt()
        {
            var saved = new List<TestConfig>();
            Action<TestConfig> handler = saved.Add;
            // Held weakly like any plain Subscribe, hence the local and the GC.KeepAlive.
            Workflow.EventAggregator.GetEvent<SingletonChanged<TestConfig>>().Subscribe(handler);

            var config = new TestConfig { Number = 42, Name = "hud" };
            config.Save();
            // Load is called on a fresh instance, so the values can only come from the file.
            TestConfig loaded = new TestConfig().Load();

            Assert.Equal(42, loaded.Number);
            Assert.Equal("hud", loaded.Name);
            // The saved instance itself is announced, once.
            Assert.Equal(new[] { config }, saved);
            GC.KeepAlive(handler);
        }

        [Fact]
        public void CloneIsADeepCopyOfTheSavedMembers()
        {
            var config = new TestConfig { Number = 7, Name = "a" };
            // Changing the clone must leave the original untouched.
            TestConfig clone = config.Clone();
            clone.Number = 8;

            Assert.NotSame(config, clone);
            Assert.Equal(7, config.Number);
            Assert.Equal("a", clone.Name);
        }

        [Fact]
        public void MissingOrCorruptFileLoadsTheDefaults()
        {
            var fresh = new TestConfig { Number = 5 };
            // With no file, Load hands back the very instance it was called on, with its values
            // kept.
            Assert.Same(fresh, fresh.Load());

            Directory.CreateDirectory(Path.GetDirectoryName(fresh.Path));
            File.WriteAllText(fresh.Path, "this is no protobuf");
            // A corrupt file also falls back to defaults, here those of a new TestConfig.
            TestConfig loaded = new TestConfig().Load();
            Assert.Equal(0, loaded.Number);
            Assert.Null(loaded.Name);
        }

        [Fact]
        public void RegisteredPathLoadsTheDefaultUntilSaved()
        {
            // The sub folder does not exist yet, so the save below must create it.
            string path = Path.Combine(tempDir, "sub", "settings.xml");
            var defaults = new Settings { Values = { 1 } };
            // With no file at the path, the registered defaults object itself becomes the loaded
            // value.
            Workflow.RegisterAndLoad(path, new SaveLoadObjectXML(), defaults);
            Assert.Same(defaults, Workflow.Get<Settings>());

            // Save finds the path registered for Settings, and Load reads that file back.
            Workflow.Save(new Settings { Values = { 3, 4 } });
            Assert.Equal(new[] { 3, 4 }, Workflow.Load<Settings>().Values);
        }

        [Fact]
        public void LoadOfATypeWithNoRegisteredPathThrows()
        {
            // No path was ever registered for the test class itself.
            Assert.Throws<InvalidOperationException>(() => Workflow.Load<SingleFileObjectTests>());
        }

        [Fact]
        public void TryLoadOfAMissingFileGivesNullWhileLoadThrows()
        {
            string path = Path.Combine(tempDir, "missing.bin");
            // TryLoadObject turns a missing file into null, while LoadObject lets
            // FileNotFoundException through.
            Assert.Null(new SaveLoadObjectProto().TryLoadObject<TestConfig>(path));
            Assert.Throws<FileNotFoundException>(() => new SaveLoadObjectProto().LoadObject<TestConfig>(path));
        }

        [Fact]
        public void JsonRoundTripsAValue()
        {
            string path = Path.Combine(tempDir, "value.json");
            new SaveLoadObjectJson().SaveObject(path, new Dictionary<string, int> { ["a"] = 1 });
            Assert.Equal(1, new SaveLoadObjectJson().LoadObject<Dictionary<string, int>>(path)["a"]);
        }
    }
}
