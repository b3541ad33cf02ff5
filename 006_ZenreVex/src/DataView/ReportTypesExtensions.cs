/*
 * Maps each report type to two localized strings from the Poker resource class: the report's
 * display name and the header of its first column. A type with no case in a switch makes that
 * method throw NotImplementedException. Results and TournamentsResults share one name but get
 * different first column headers.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
	using ZenreVex.Properties;

	public static class ReportTypesExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetName(
			this ReportTypes reportType)
		{
			switch (reportType)
			{
				case ReportTypes.Positions:
					return Poker.Positions;
				case ReportTypes.PositionsFullRing:
					return Poker.PositionsFullRing;
				case ReportTypes.MultiTable:
					return Poker.NumberOfTables;
				case ReportTypes.Rooms:
					return Poker.Rooms;
				case ReportTypes.Results:
				// Both results reports show the same title; GetFirstColumnHeader tells them apart
				// with GameType and TournamentType headers.
				case ReportTypes.TournamentsResults:
					return Poker.Results;
				case ReportTypes.FishCount:
					return Poker.NumberOfFishes;
				case ReportTypes.StackSizes:
					return Poker.Stacksizes;
				case ReportTypes.Graphs:
					return Poker.Graphs;
				case ReportTypes.BbAmount:
					return Poker.BigBlindSize;
				case ReportTypes.BuyIns:
					return Poker.BuyIns;
				case ReportTypes.LastTournaments:
					return Poker.LastTournaments;
				default:
					throw new System.NotImplementedException();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetFirstColumnHeader(
			this ReportTypes reportType)
		{
			switch (reportType)
			{
				case ReportTypes.Positions:
				case ReportTypes.PositionsFullRing:
					return Poker.Position;
				case ReportTypes.Rooms:
					return Poker.Room;
				case ReportTypes.MultiTable:
					return Poker.NumberOfTables;
				case ReportTypes.Results:
					return Poker.GameType;
				case ReportTypes.FishCount:
					return Poker.NumberOfFishes;
				case ReportTypes.StackSizes:
					return Poker.Stacksize;
				case ReportTypes.BbAmount:
					return Poker.BigBlindSize;
				case ReportTypes.BuyIns:
					return Poker.BuyIn;
				case ReportTypes.TournamentsResults:
					return Poker.TournamentType;
				// Graphs and LastTournaments have a name but no case here, so asking them for a
				// first column header throws.
				default:
					throw new System.NotImplementedException();
			}
		}
	}
}
