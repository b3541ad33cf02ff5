// STAND-IN: the tournament-summary parsers (PokerStars, Pacific, Winamax, PokerTracker).
// Their parsing engines are not in this tree and no package serves them, so each parser here
// recognises no summary file or text and parses to nothing (null).
using System;
using System.Collections.Generic;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.ParseAndProcess.Parsers
{
    /// <summary>
    /// What every summary parser here answers; the rooms differ only by type.
    /// </summary>
    public abstract class TournamentSummaryParserStandIn : ITournamentSummaryParser
    {
        public bool CanParse(string summaryText)
        {
            return false;
        }

        public bool IsTournamentSummary(string fileName)
        {
            return false;
        }

        public TournamentSummaryParseData Parse(List<string> strokes)
        {
            return null;
        }

        public DateTime? ParseDateTime(string summaryText)
        {
            return null;
        }
    }

    public class PokerStarsSummaryParser : TournamentSummaryParserStandIn
    {
    }

    public class PacificSummaryParser : TournamentSummaryParserStandIn
    {
    }

    public class WinamaxSummaryParser : TournamentSummaryParserStandIn
    {
    }

    public class PokerTrackerSummaryParser : TournamentSummaryParserStandIn
    {
    }
}
