// STAND-IN: the tournament-summary parsers (PokerStars, Pacific, Winamax, PokerTracker).
// Their parsing engines are not in this tree and no package serves them, so each parser here
// recognises no summary file or text and parses to nothing (null).
using System;
using System.Collections.Generic;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.ParseAndProcess.Parsers
{
    public class PokerStarsSummaryParser : ITournamentSummaryParser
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

    public class PacificSummaryParser : ITournamentSummaryParser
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

    public class WinamaxSummaryParser : ITournamentSummaryParser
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

    public class PokerTrackerSummaryParser : ITournamentSummaryParser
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
}
