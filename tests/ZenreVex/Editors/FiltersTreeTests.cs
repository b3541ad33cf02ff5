using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;

namespace CalsaLia.Tests.ZenreVex.Editors
{
    /// <summary>
    /// The filters panel of the HUD and pop-up editors (EditorViewModel.FiltersTree): the filters'
    /// folders as a tree, kept in step between the editors and with the folders on disk.
    /// </summary>
    public class FiltersTreeTests : IDisposable
    {
        private readonly string root = PathsProvider.GetAbsoluteDir<Filter>();
        private readonly Repository<Filter> repository;
        private readonly string made;
        private readonly Microsoft.Practices.Prism.Events.IEventAggregator events = Workflow.EventAggregator;

        public FiltersTreeTests()
        {
            // The trees listen on an event bus of their own, so that no other test's filters
            // are put into them.
            Workflow.EventAggregator = new Microsoft.Practices.Prism.Events.EventAggregator();
            repository = new Repository<Filter>(new MemorySaveLoad(), root, PathsProvider.GetExtension<Filter>(), PathsProvider.BinDirectory);
            made = root + @"\tree-test-" + Guid.NewGuid().ToString("N");
        }

        public void Dispose()
        {
            Workflow.EventAggregator = events;
            if (Directory.Exists(made))
                Directory.Delete(made, true);
        }

        private static FolderTreeItem Folder(FolderTreeItem parent, string name)
        {
            return parent.GetChildFolders().Single(x => x.FolderName == name);
        }

        private static Filter Entity(FolderTreeItem folder)
        {
            return folder.GetChildrenExceptFolders().Cast<MultiEntityTreeItem<Filter>>().Single().Entity;
        }

        // Each filter stands in the folder of its directory, with the folders above it; a filter
        // with no directory, or one outside the filters' folder, stands at the root.
        [Fact]
        public void FiltersStandInTheFoldersOfTheirDirectories()
        {
            var open = new Filter { Id = 5101, Name = "Open", PathDirectory = made + @"\Preflop\Open" };
            var noDirectory = new Filter { Id = 5102, Name = "Any" };
            var elsewhere = new Filter { Id = 5103, Name = "Elsewhere", PathDirectory = root + "-other" };
            repository.AddObject(open);
            repository.AddObject(noDirectory);
            repository.AddObject(elsewhere);

            var tree = new MultiEntityRootFolder<Filter>(repository, new TreesSyncManager<Filter>());

            FolderTreeItem preflop = Folder(Folder(tree, made.Substring(root.Length + 1)), "Preflop");
            Assert.Empty(preflop.GetChildrenExceptFolders());
            Assert.Same(open, Entity(Folder(preflop, "Open")));
            Assert.Equal(new[] { noDirectory, elsewhere }, tree.GetChildrenExceptFolders().Cast<MultiEntityTreeItem<Filter>>().Select(x => x.Entity).OrderBy(x => x.Id));
            Assert.Equal(root, noDirectory.PathDirectory);
        }

        // A folder made in one editor's tree is made on disk and in the other editor's tree; the
        // name typed in it (the new folder is in edit mode) renames it on disk and in the other tree.
        [Fact]
        public void AFolderMadeAndRenamedInOneTreeFollowsInTheOtherAndOnDisk()
        {
            repository.AddObject(new Filter { Id = 5104, Name = "Limp", PathDirectory = made });
            var sync = new TreesSyncManager<Filter>();
            var hudEditorTree = new MultiEntityRootFolder<Filter>(repository, sync);
            var popupEditorTree = new MultiEntityRootFolder<Filter>(repository, sync);
            sync.Add(hudEditorTree);
            sync.Add(popupEditorTree);
            string madeName = made.Substring(root.Length + 1);

            hudEditorTree.CreateFolderCommand.Execute(Folder(hudEditorTree, madeName));

            Assert.True(Directory.Exists(made + @"\new folder"));
            Assert.NotNull(Folder(Folder(popupEditorTree, madeName), "new folder"));
            FolderTreeItem madeFolder = Folder(Folder(hudEditorTree, madeName), "new folder");
            Assert.True(madeFolder.IsInEditMode);
            madeFolder.FolderName = "Calls";
            Assert.False(Directory.Exists(made + @"\new folder"));
            Assert.True(Directory.Exists(made + @"\Calls"));
            Assert.NotNull(Folder(Folder(popupEditorTree, madeName), "Calls"));
        }

        /// <summary> The protobuf copy of the program (which Mono can't make of a filter): its saved members. </summary>
        private class FilterCopier : global::Common.ObjectCopier.IObjectCopier
        {
            public T Clone<T>(T obj) => (T)(object)new Filter { Name = ((Filter)(object)obj).Name };
        }

        // A filter cloned in a folder of the tree is saved in that folder, beside its source, where
        // the tree shows it (not in the filters' folder, to be found there at the next start).
        [Fact]
        public void AFilterClonedInAFolderIsSavedInThatFolder()
        {
            var source = new Filter { Id = 5105, Name = "Squeeze", PathDirectory = made };
            repository.AddObject(source);
            Repository<Filter> previous = Workflow.IsInitialized<Repository<Filter>>() ? Workflow.Get<Repository<Filter>>() : null;
            Workflow.RegisterInstance(repository);
            Workflow.RegisterInstance(new Factory<Filter>(new FilterCopier(), false));
            try
            {
                var sync = new TreesSyncManager<Filter>();
                var tree = new MultiEntityRootFolder<Filter>(repository, sync);
                sync.Add(tree);
                FolderTreeItem folder = Folder(tree, made.Substring(root.Length + 1));

                folder.GetChildrenExceptFolders().Cast<MultiEntityTreeItem<Filter>>().Single().CloneCommand.Execute(null);

                Filter clone = folder.GetChildrenExceptFolders().Cast<MultiEntityTreeItem<Filter>>().Select(x => x.Entity).Single(x => x != source);
                Assert.Equal("Squeeze", clone.Name);
                Assert.True(File.Exists(made + @"\" + clone.GetFileName()));
                Assert.False(File.Exists(root + @"\" + clone.GetFileName()));
            }
            finally
            {
                Workflow.RegisterInstance<Factory<Filter>>(null);
                Workflow.RegisterInstance(previous);
            }
        }
    }
}
