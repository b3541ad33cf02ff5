/*
 * Registers tournament info, loads the win graph view model over unordered summaries, and checks
 * its summary, its normalized points and the hand count it takes from the supplied delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // The tournament win graph runs through the tournaments in date order: the net won after each
    // (prize less buy-in and rebuys), normalized from the highest total (top, 0) to the lowest
    // (bottom, 1). A tournament whose info or buy-in is unknown is left out.
    public class TournamentsWinGraphViewModelTests
    {
        [Fact]
        public void GraphAndSummaryFollowTheKnownTournamentsInDateOrder()
        {
            var infos = new TournamentInfoRepository();
            // Tournaments 901 and 902 each cost 10, 902 also has a rebuy amount of 10, and 904 has
            // no buy-in.
            infos.AddOrUpdate(new TournamentInfo { Id = 901, BuyIn = 10, RebuyAmount = 0, Currency = Currencies.Dollar });
            infos.AddOrUpdate(new TournamentInfo { Id = 902, BuyIn = 10, RebuyAmount = 10, Currency = Currencies.Dollar });
            infos.AddOrUpdate(new TournamentInfo { Id = 904, BuyIn = null, Currency = Currencies.Dollar });
            Workflow.RegisterInstance(infos);
            var start = new DateTime(2026, 1, 1);
            // Tournament 903 has no info at all, so it and 904 drop out of the summary and the
            // graph.
            var summaries = new List<PlayerTournamentSummary>
            {
                new PlayerTournamentSummary { TournamentId = 902, Prize = 0, RebuysCount = 1, DateStart = start.AddHours(1), DateEnd = start.AddHours(2) },
                new PlayerTournamentSummary { TournamentId = 901, Prize = 30, DateStart = start, DateEnd = start.AddHours(1) },
                new PlayerTournamentSummary { TournamentId = 903, Prize = 50, DateStart = start.AddHours(3), DateEnd = start.AddHours(4) },
                new PlayerTournamentSummary { TournamentId = 904, Prize = 50, DateStart = start.AddHours(5), DateEnd = start.AddHours(6) },
            };
            // The delegate returns two hands, which is where HandsCount comes from.
            var viewModel = new TournamentsWinGraphViewModel(summaries, null, Currencies.Dollar, () => new List<ReportHandData> { new ReportHandData(), new ReportHandData() });

            viewModel.Load();

            Assert.Equal(2, viewModel.Summary.TournamentsCount);
            // Buy-ins are 10 for 901 plus 10 and one 10 rebuy for 902, 30 in all, against 30 in
            // prizes.
            Assert.Equal(30, viewModel.Summary.Prizes);
            Assert.Equal(30, viewModel.Summary.BuyIns);
            // The dates run from the start of 901 to the end of 902.
            Assert.Equal(start, viewModel.Summary.DateStarts);
            Assert.Equal(start.AddHours(2), viewModel.Summary.DateEnds);
            // Net won 0, +20, 0.
            Assert.Equal(new[] { 1.0, 0.0, 1.0 }, viewModel.Graph.Points.Select(p => p.AmountWon));
            // The highest total, 20, maps to 0 and the lowest, 0, maps to 1. The three points sit
            // at 0, a half and 1.
            Assert.Equal(new[] { 0.0, 0.5, 1.0 }, viewModel.Graph.Points.Select(p => p.X));
            Assert.Equal(2, viewModel.HandsCount);
            // IsLoading is false once Load returns.
            Assert.False(viewModel.IsLoading);
        }
    }
}
