using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.FilterEditor;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using CalsaLia.Tests.ZenreVex.Editors;
using CalsaLia.Tests.ZenreVex.Statistics;

namespace CalsaLia.Tests.ZenreVex.FilterEditor
{
    /// <summary>
    /// What the filter editor and the expression stat editor save, and how the saved filter is
    /// checked afterwards.
    /// </summary>
    public class FilterSavedTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "filter-saved-" + Guid.NewGuid().ToString("N"));
        private readonly MemorySaveLoad store = new MemorySaveLoad();
        private readonly Repository<Filter> filters;
        private readonly Repository<Filter> previousFilters = Workflow.IsInitialized<Repository<Filter>>() ? Workflow.Get<Repository<Filter>>() : null;
        private readonly Repository<FilterGroup> previousGroups = Workflow.IsInitialized<Repository<FilterGroup>>() ? Workflow.Get<Repository<FilterGroup>>() : null;
        private readonly Repository<ExpressionStat> previousStats = Workflow.IsInitialized<Repository<ExpressionStat>>() ? Workflow.Get<Repository<ExpressionStat>>() : null;

        public FilterSavedTests()
        {
            filters = new Repository<Filter>(store, dir, ".filter", dir);
            Workflow.RegisterInstance(filters);
            Workflow.RegisterInstance(new Repository<FilterGroup>(store, dir, ".group", dir));
        }

        public void Dispose()
        {
            Workflow.RegisterInstance(previousFilters);
            Workflow.RegisterInstance(previousGroups);
            Workflow.RegisterInstance(previousStats);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        // A filter checked through the shared check proxies (a filter group's, the HUD's display
        // filters') opens in the editor with its rows (and one blank row a street), is narrowed to
        // the small blind and saved, and is checked as saved: the button's flop bet no longer counts.
        [Fact]
        public void ASavedFilterIsCheckedAsSavedByTheSharedProxies()
        {
            Filter flopBet = Filter.Create("Flop bet").VillainRaises.Flop.PlayerBets.Compile();
            flopBet.Id = 6101;
            filters.AddObject(flopBet);
            Hand hand = new TestHand("mp", "co", "btn", "sb", "bb")
                .Preflop("mp folds", "co raises 0.75", "btn calls 0.75", "sb folds", "bb folds")
                .Flop("Ah7c2d", "co checks", "btn bets 1", "co folds")
                .Wins("btn", 2.35)
                .Process();
            var proxies = new FilterCheckProxyProvider();
            Func<bool> hits = () => new HandFilterChecker(hand, null).Check(proxies.GetProxyReference(flopBet.Id), hand.FindPlayer("btn")).HitCaseOpp.Case;
            Assert.True(hits());

            var item = new FilterViewModel(flopBet);
            Assert.Equal(new[] { false, true }, item.ActionTab.FlopOptions.ActionRows.Select(x => x.IsActionsEmpty));
            item.PreflopTab.HandDetails.PlayersPosition.UncheckAllCommand.Execute(null);
            item.PreflopTab.HandDetails.PlayersPosition.IsSB = true;
            item.SaveExecute();

            Assert.False(hits());
        }

        // The expression stat editor edits the stat's expression, and Save stores it.
        [Fact]
        public void AnExpressionStatsExpressionIsEditedAndSaved()
        {
            var stats = new Repository<ExpressionStat>(store, dir, ".expression", dir);
            Workflow.RegisterInstance(stats);
            var stat = new ExpressionStat { Id = 6301, Name = "VPIP-PFR" };
            var editor = new MultiEntityEditorViewModel<ExpressionStat, ExpressionStatViewModel>();
            editor.EntitiesPool.SelectedItem = new ExpressionStatViewModel(stat);

            editor.EntitiesPool.SelectedItem.Expression.Value = "[VPIP] - [PFR]";
            editor.SaveCommand.Execute(null);

            Assert.Equal("[VPIP] - [PFR]", stats.GetById(6301).Expression.Value);
        }
    }
}
