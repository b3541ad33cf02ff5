using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>Published for each hand the auto import has saved.</summary>
    public class HandAutoImported : CompositePresentationEvent<Hand>
    {
    }

    /// <summary>Published for each tournament summary the auto import has saved.</summary>
    public class TournamentSummaryAutoImported : CompositePresentationEvent<TournamentSummaryParseData>
    {
    }
}
