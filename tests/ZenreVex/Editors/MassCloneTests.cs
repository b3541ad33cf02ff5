using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Common.ObjectCopier;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;

namespace CalsaLia.Tests.ZenreVex.Editors
{
    public class MassCloneTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "mass-clone-" + Guid.NewGuid().ToString("N"));
        private readonly Repository<Filter> filters;

        /// <summary>
        /// Copies a filter's streets, rows, actions and hand options (the program copies through
        /// protobuf, which Mono can't load for entities).
        /// </summary>
        private class FilterCopier : IObjectCopier
        {
            public T Clone<T>(T obj)
            {
                var source = (Filter)(object)obj;
                var copy = new Filter { Name = source.Name, HandOptions = new Dictionary<HandOptionParameters, double>(source.HandOptions) };
                foreach (StreetFilterOptions street in source.Streets)
                {
                    copy.GetOrCreateStreetOptions(street.Street).ActionRows.AddRange(street.ActionRows.Select(row => new ActionRow
                    {
                        Actions = row.Actions.Select(x => new ActionInFilter { Type = x.Type, IsPlayersAction = x.IsPlayersAction, Positions = x.Positions }).ToList()
                    }));
                }
                return (T)(object)copy;
            }
        }

        public MassCloneTests()
        {
            Directory.CreateDirectory(dir);
            filters = new Repository<Filter>(new MemorySaveLoad(), dir, PathsProvider.GetExtension<Filter>(), dir);
            Workflow.RegisterInstance(filters);
            Workflow.RegisterInstance(new Factory<Filter>(new FilterCopier(), false));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private Filter SavedFilter(int id, string name)
        {
            var filter = new Filter { Id = id, Name = name };
            filter.GetOrCreateStreetOptions(Streets.Preflop).ActionRows.Add(new ActionRow
            {
                Actions = new List<ActionInFilter>
                {
                    new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = false, Positions = Positions.Any },
                    new ActionInFilter { Type = ActionTypes.Call, IsPlayersAction = true, Positions = Positions.BB }
                }
            });
            filters.AddObject(filter);
            return filter;
        }

        // Mass clone of the selected items: the dialog, opened on its defaults, narrows the clones
        // to the player on the big blind against the button; each selected filter is cloned once
        // (a filter shared by two items too) under a name telling the narrowing, with the player's
        // position in the hand options, his preflop actions from any position and the villain's
        // from the button, and the clone is saved.
        [Fact]
        public void SelectedFiltersAreClonedOnceEachNarrowedAndNamedByTheDialog()
        {
            Filter call = SavedFilter(5101, "BB call");
            SavedFilter(5102, "BB 3bet");
            var dialog = new MassCloneDialogViewModel(new List<int> { 5101, 5102 }, new MassCloneDialogResult
            {
                CloneByParameters = true,
                EffStackOnFirstActionRange = Range.ZeroToInf,
                InitialStacksizeRange = Range.ZeroToInf,
                PlayersCount = new Range(2, 10)
            });
            dialog.PlayerPosition.IsBB = true;
            dialog.VillainPosition.IsBTN = true;
            var ok = new OkCancelDialogViewModel<MassCloneDialogResult>(dialog);
            ok.OkCommand.Execute(null);

            var helper = new MassCloneHelper();
            List<Filter> clones = new[] { 5101, 5101, 5102 }.Select(id => helper.CloneFilter(id.GetFilter(), ok.DialogResult)).ToList();

            Assert.Same(clones[0], clones[1]);
            Assert.NotEqual(clones[0].Id, clones[2].Id);
            Filter clone = clones[0];
            Assert.Equal("BB call BB vs BTN", clone.Name);
            Assert.Equal((int)Positions.BB, clone.HandOptions[HandOptionParameters.PlayersPosition]);
            List<ActionInFilter> actions = clone.GetStreetOptions(Streets.Preflop).ActionRows.Single().Actions;
            Assert.Equal(Positions.BTN, actions.Single(x => !x.IsPlayersAction).Positions);
            Assert.Equal(Positions.Any, actions.Single(x => x.IsPlayersAction).Positions);
            Assert.Equal(Positions.BB, call.GetStreetOptions(Streets.Preflop).ActionRows.Single().Actions.Single(x => x.IsPlayersAction).Positions);
            Assert.Equal(4, filters.ListObjects.Count);
            Assert.True(File.Exists(Path.Combine(dir, clone.GetFileName())));
        }

        // Cloning with a custom filter needs a naming rule and the filter: OK stays off until
        // both are there, and the names then follow the rule.
        [Fact]
        public void CloneByCustomFilterIsConfirmedOnlyWithANamingRuleAndAFilter()
        {
            var dialog = new MassCloneDialogViewModel(new List<int> { 5101 }, new MassCloneDialogResult { CloneByParameters = true, PlayersCount = new Range(2, 10),
                EffStackOnFirstActionRange = Range.ZeroToInf, InitialStacksizeRange = Range.ZeroToInf });
            var ok = new OkCancelDialogViewModel<MassCloneDialogResult>(dialog);
            Assert.True(ok.OkCommand.CanExecute(null));

            dialog.CloneByParameters = false;
            dialog.CloneByCustomFilter = true;
            Assert.False(ok.OkCommand.CanExecute(null));
            dialog.SubstringToReplace = "BTN";
            dialog.ReplaceStringValue = "CO";
            Assert.Equal(global::ZenreVex.Properties.PopupHudEditor.SelectFilterTemplate, dialog.Error);
            Assert.False(ok.OkCommand.CanExecute(null));
            dialog.CustomFilter = new Filter();
            Assert.True(ok.OkCommand.CanExecute(null));

            ok.OkCommand.Execute(null);
            Assert.Equal("CO open", ok.DialogResult.GetNewFilterName("BTN open"));
        }
    }
}
