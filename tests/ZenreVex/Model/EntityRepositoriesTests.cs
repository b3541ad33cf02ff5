using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;

namespace CalsaLia.Tests.ZenreVex.Model
{
    public class EntityRepositoriesTests : IDisposable
    {
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly string tempDir = Path.Combine(Path.GetTempPath(), "repos-" + Guid.NewGuid().ToString("N"));

        public EntityRepositoriesTests()
        {
            Directory.CreateDirectory(tempDir);
            Environment.CurrentDirectory = tempDir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(tempDir, true);
        }

        // Saved profiles load into the registered repository; then, with no licence, a profile of an
        // unbought pack that must go is removed and its file moved to the bin, while the others stay.
        // (The program's repositories read protobuf, whose model of a profile names WPF types that
        // Mono doesn't load, so this one reads and writes JSON.)
        private static Repository<HudProfile> NewRepository()
        {
            return new Repository<HudProfile>(new SaveLoadObjectJson(), PathsProvider.GetAbsoluteDir<HudProfile>(),
                PathsProvider.GetExtension<HudProfile>(), PathsProvider.BinDirectory);
        }

        [Fact]
        public void SavedProfilesLoadAndUnboughtLockedOnesArePurged()
        {
            var saving = NewRepository();
            saving.SaveObject(new HudProfile { Id = 1, Name = "mine" });
            saving.SaveObject(new HudProfile { Id = 2, Name = "pack", PackId = "pack-1", ShouldBeRemovedIfNotPurchased = true });
            saving.SaveObject(new HudProfile { Id = 3, Name = "pack kept", PackId = "pack-1" });

            var repository = NewRepository().Load();
            Workflow.RegisterInstance(repository);
            Assert.Equal(new[] { 1, 2, 3 }, repository.ListObjects.Select(x => x.Id).OrderBy(x => x));

            ModelModule.RemoveHighlyLockedMultiEntities<HudProfile>();

            Assert.Equal(new[] { 1, 3 }, repository.ListObjects.Select(x => x.Id).OrderBy(x => x));
            Assert.Equal(2, Directory.GetFiles(PathsProvider.GetAbsoluteDir<HudProfile>()).Length);
            Assert.Single(Directory.GetFiles(PathsProvider.BinDirectory));
        }
    }
}
