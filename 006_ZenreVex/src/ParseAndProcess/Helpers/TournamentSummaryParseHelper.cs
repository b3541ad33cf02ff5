/*
 * Finds a parser that accepts a tournament summary text and runs it, trying the known site parsers
 * in a fixed order. The last parser chosen is kept in a static field and tried first on the next
 * call, so repeated summaries from one site skip the search. Parse and ParseDateTime return null
 * when no parser accepts the text, while ParseOrCatch and IsTournamentSummary log exceptions as
 * warnings and return null or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.ParseAndProcess.Parsers;

// ReSharper disable once CheckNamespace
namespace ZenreVex.ParseAndProcess.Helpers
{
	using static ZenreVex.Common.LogSessions;

	public class TournamentSummaryParseHelper
	{
		/// <summary>
		/// Shared by all calls and set only in GetParser; IsTournamentSummary reads it but never
		/// replaces it.
		/// </summary>
		private static ITournamentSummaryParser parser;


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TournamentSummaryParseData Parse(string summaryText, List<string> strokes)
		{
			var parser = GetParser(summaryText);
			// Strokes from the caller are used as given; otherwise they come from GetStrokes on
			// the text.
			return parser?.Parse(strokes ?? summaryText.GetStrokes());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsTournamentSummary(string fileName)
		{
			try
			{
				if (parser != null && parser.IsTournamentSummary(fileName))
					return true;
				return GetAllParsers().Any(x => x.IsTournamentSummary(fileName));
			}
			catch (Exception ex)
			{
				Import.LogExceptionUnique("in " + nameof(TournamentSummaryParseHelper) + "." + nameof(IsTournamentSummary), ex, null, Level.Warning);
			}

			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime? ParseDateTime(string summaryText)
		{
			var parser = GetParser(summaryText);
			return parser?.ParseDateTime(summaryText);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static ITournamentSummaryParser GetParser(string summaryText)
		{
			// The cached parser is rechecked with CanParse, so a text from another site falls
			// through to the full search.
			if (parser != null && parser.CanParse(summaryText)) return parser;

			foreach (var p in GetAllParsers())
			{
				if (!p.CanParse(summaryText)) continue;

				parser = p;
				return p;
			}

			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        static IEnumerable<ITournamentSummaryParser> GetAllParsers()
        {
            // New instances on each enumeration; the order sets priority, so the first parser
            // whose CanParse accepts the text wins.
            yield return new PokerStarsSummaryParser();
            yield return new PacificSummaryParser();
            yield return new WinamaxSummaryParser();
            yield return new PokerTrackerSummaryParser();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TournamentSummaryParseData ParseOrCatch(string summaryText, List<string> strokes = null)
		{
			try
			{
				var parser = GetParser(summaryText);
				return parser?.Parse(strokes ?? summaryText.GetStrokes());
			}
			catch (Exception ex)
			{
				// The caught exception is wrapped in a HandParsingException together with the
				// summary text and logged as a warning.
				Import.LogExceptionUnique("in "+ nameof(TournamentSummaryParseHelper) + "." + nameof(ParseOrCatch), new HandParsingException("in " + nameof(TournamentSummaryParseHelper) + "." + nameof(ParseOrCatch), summaryText, ex), null, Level.Warning);
			}

			return null;
		}
	}
}
