using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Common;
using ZenreVex.Database.Interfaces;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// How many hands and tournament summaries an export wrote.
    /// </summary>
    public class HandsSaveResult
    {
        public int HandsSaved;
        public int TournamentSummariesSaved;
    }

    /// <summary>
    /// Writes hands as text files, one file per hand named by its game number (as marked hands are
    /// kept), with the summary of each tournament met once beside them.
    /// </summary>
    public class HandsSaveService
    {
        /// <summary>
        /// With groupByFolder each room gets a folder of its own under directory. Hands without
        /// text are skipped. A cancel stops the export with an AggregateException holding an
        /// OperationCanceledException; files already written stay.
        /// </summary>
        public HandsSaveResult SaveHands(IEnumerable<Hand> hands, string directory, CancellationToken cancellationToken,
            ITournamentSummaryTextProvider iTournamentSummaryTextProvider, bool groupByFolder)
        {
            var result = new HandsSaveResult();
            var savedTournaments = new HashSet<(long, Rooms)>();

            foreach (Hand hand in hands)
            {
                if (cancellationToken.IsCancellationRequested)
                    throw new AggregateException(new OperationCanceledException(cancellationToken));

                if (hand?.HH == null)
                    continue;

                string dir = groupByFolder ? Path.Combine(directory, hand.Room.ToString()) : directory;
                DirectoryHelper.CreateIfNotExists(dir);
                File.WriteAllText(Path.Combine(dir, hand.GameNumber + ".txt"), hand.HHString);
                result.HandsSaved++;

                if (!hand.IsTourney || hand.TournamentInfo == null || iTournamentSummaryTextProvider == null)
                    continue;

                long tournamentId = hand.TournamentInfo.TournamentId;
                if (!savedTournaments.Add((tournamentId, hand.Room)))
                    continue;

                string summary = iTournamentSummaryTextProvider.FindSummaryText(tournamentId, hand.Room);
                if (summary == null)
                    continue;

                File.WriteAllText(Path.Combine(dir, "TS" + tournamentId + ".txt"), summary);
                result.TournamentSummariesSaved++;
            }

            return result;
        }
    }
}
