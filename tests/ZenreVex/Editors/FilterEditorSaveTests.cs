using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Editors
{
    /// <summary>
    /// Keeps saved entities by their file path and writes the file, so that a repository's Load
    /// finds it as it finds the program's files. (The program's files are protobuf, whose model of
    /// the entities names WPF types that Mono doesn't load; JSON of a filter stops Mono too.)
    /// </summary>
    internal class MemorySaveLoad : SaveLoadObjectBase
    {
        private readonly Dictionary<string, object> saved = new Dictionary<string, object>();

        public override T LoadObject<T>(string path) => (T)saved[Path.GetFullPath(path)];

        public override void SaveObject<T>(string path, T obj)
        {
            File.WriteAllText(path, "");
            saved[Path.GetFullPath(path)] = obj;
        }
    }

    public class FilterEditorSaveTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "filter-editor-" + Guid.NewGuid().ToString("N"));
        private readonly MemorySaveLoad store = new MemorySaveLoad();

        public FilterEditorSaveTests()
        {
            Workflow.RegisterInstance(NewRepository());
            Workflow.RegisterInstance(new Repository<FilterGroup>(store, dir, ".group", dir));
        }

        public void Dispose()
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        private Repository<Filter> NewRepository()
        {
            return new Repository<Filter>(store, dir, PathsProvider.GetExtension<Filter>(), Path.Combine(dir, "bin"));
        }

        /// <summary> The editor with one filter open in it, as FilterEditorSevice opens it. </summary>
        private static FilterEditorViewModel OpenEditor(Filter filter, bool isInDialogMode)
        {
            var editor = new FilterEditorViewModel { IsInDialogMode = isInDialogMode };
            var item = new FilterViewModel(filter);
            editor.EntitiesPool.Items.Add(item);
            editor.EntitiesPool.SelectedItem = item;
            return editor;
        }

        // A new filter edited in the editor: a preflop row gets a raise from the button and a
        // call (undone), the player's position is set; Save stores the filter, and the
        // repository reads it back with the row and the positions.
        [Fact]
        public void AnActionRowAndAPositionAreEditedSavedAndReadBack()
        {
            var filter = new Filter { Id = 4101, Name = "BTN open" };
            FilterEditorViewModel editor = OpenEditor(filter, false);
            FilterViewModel item = editor.EntitiesPool.SelectedItem;

            ActionRowViewModel row = item.ActionTab.PreflopOptions.ActionRows.First();
            row.AddNewActionCommand.Execute(FilterActionTypes.PlayerRaises);
            ActionInFilterViewModel raise = row.Actions.Single();
            raise.Positions.UncheckAllCommand.Execute(null);
            raise.Positions.IsBTN = true;
            row.AddNewActionCommand.Execute(FilterActionTypes.VillainCalls);
            Assert.Equal(2, row.Actions.Count);
            item.UndoExecute();
            Assert.Single(row.Actions);

            item.PreflopTab.HandDetails.PlayersPosition.IsBTN = true;

            editor.SaveCommand.Execute(null);

            Filter saved = NewRepository().Load().GetById(4101);
            ActionInFilter action = saved.GetStreetOptions(Streets.Preflop).ActionRows.Single().Actions.Single();
            Assert.Equal(ActionTypes.Raise, action.Type);
            Assert.True(action.IsPlayersAction);
            Assert.Equal(Positions.BTN, action.Positions);
            Assert.Equal((int)Positions.BTN, saved.HandOptions[HandOptionParameters.PlayersPosition]);
            Assert.Same(saved, Workflow.Get<Repository<Filter>>().GetById(4101));
        }

        // The hand details write an option only where it narrows the hand: no position or every
        // position, 2 players at least and 10 at most write nothing; the filter's other hand
        // options stay as they were.
        [Fact]
        public void HandDetailsWriteOnlyWhatNarrowsTheHand()
        {
            var filter = new Filter();
            filter.HandOptions[HandOptionParameters.AnteLeft] = 1;
            filter.HandOptions[HandOptionParameters.PlayersInHandRight] = 6;
            var details = new HandDetailsViewModel(filter);

            Assert.Equal(6, details.PlayersInHand.Right);
            details.PlayersPosition.CheckAllCommand.Execute(null);
            details.PlayersInHand.Right = 10;
            Assert.Equal(new List<HandOptionParameters> { HandOptionParameters.AnteLeft }, details.GetModel(new Filter()).HandOptions.Keys.ToList());

            details.PlayersPosition.UncheckAllCommand.Execute(null);
            details.PlayersPosition.IsSB = true;
            details.PlayersInHand.Left = 3;
            Dictionary<HandOptionParameters, double> options = details.GetModel(new Filter()).HandOptions;
            Assert.Equal((int)Positions.SB, options[HandOptionParameters.PlayersPosition]);
            Assert.Equal(3, options[HandOptionParameters.PlayersInHandLeft]);
            Assert.False(options.ContainsKey(HandOptionParameters.PlayersInHandRight));
        }

        // In dialog mode (a new filter asked for by mass clone) OK stays off while the filter is
        // empty; a hand detail is enough to make it a filter.
        [Fact]
        public void OkNeedsAFilterThatNarrowsSomething()
        {
            FilterEditorViewModel editor = OpenEditor(new Filter(), true);
            Assert.False(editor.OkCommand.CanExecute(null));

            editor.EntitiesPool.SelectedItem.PreflopTab.HandDetails.PlayersPosition.IsCO = true;

            Assert.True(editor.OkCommand.CanExecute(null));
            Assert.False(OpenEditor(new Filter(), false).OkCommand.CanExecute(null));
        }
    }
}
