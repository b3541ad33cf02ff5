using System;
using System.Collections.Generic;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.ParseAndProcess.Parsers
{
    /// <summary>
    /// A room's tournament-summary parser as TournamentSummaryParseHelper uses it.
    /// </summary>
    public interface ITournamentSummaryParser
    {
        bool CanParse(string summaryText);

        bool IsTournamentSummary(string fileName);

        TournamentSummaryParseData Parse(List<string> strokes);

        DateTime? ParseDateTime(string summaryText);
    }
}
