/*
 * Stores range report results in a PostgreSQL reports table through Npgsql, and loads per-player
 * data when building reports. The header is always written as a protobuf bytea column. The data
 * goes either into the data bytea column or, for large results that have filter data, into chunks
 * saved as large objects whose ids are kept in the header. Reads and deletes check the header's
 * IsSavedAsLargeObjects flag to choose the layout. Saving first deletes the existing row and its
 * large objects, so a report id keeps at most one row.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using ClientServerCommon;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using System;
using ZenreVex.DataModel;
using Npgsql;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    public class RangeResearchDbServiceOnlyPlayers : IRangeResearchDbService
    {
        /// <summary>
        /// 50,000,000 hands; results at or above this count that also have filter data take the
        /// large-object path.
        /// </summary>
        public const int MaxHandsToStoreAsBytea = 50 * 1_000_000;
        public const int ChunksCountToSplitLargeObject = 20;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveReport(RangeReportResult result)
        {
            // Clearing the large-object fields makes later reads and deletes use the bytea column
            // for this row.
            void SaveAsByteArray(Stopwatch stopwatch)
            {
                LogSessions.RangeResearch.LogMessage($"Saving report data as bytea cell, hands={result.Data.Data?.HandsCount}");

                result.Header.IsSavedAsLargeObjects = false;
                result.Header.LargeObjectIds = null;

                QueryExtensions.ExecuteNonQuery(
                    $"INSERT INTO reports(report_id, header, data) VALUES({result.Header.Report.Id}, :header, :data)",
                    new NpgsqlParameter("header", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = ProtoHelper.SerializeToBytes(result.Header) },
                    new NpgsqlParameter("data", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = ProtoHelper.SerializeToBytes(result.Data) });

                stopwatch.Stop();
                LogSessions.RangeResearch.LogMessage($"Report saved for {stopwatch.Elapsed}");
            }

            void SaveAsLargeObjectArray(Stopwatch stopwatch)
            {
                LogSessions.RangeResearch.LogMessage($"Saving report data as large object, hands={result.Data.Data?.HandsCount}");

                result.Header.IsSavedAsLargeObjects = true;
                // With 120 filters and 100,000,000 hands the size passed to SplitOn is 120 / 50 =
                // 2; above 300,000,000 hands it is 120 / 2 = 60; and with 30 filters and 50 as the
                // divisor, 30 / 50 = 0 is raised to 1 by Math.Max.
                int splitInto = result.Data.Data.HandsCount > 300_000_000 ? 2 : 50;

                // Each split piece is written as its own large object, and the returned ids are
                // kept in the header so the pieces can be read back and deleted.
                result.Header.LargeObjectIds = result
                    .Data
                    .SplitOn(Math.Max(1, result.Data.Data.FiltersData.Count / splitInto))
                    .Select(x => PgDatabaseHelper.SerializeLargeObect(x))
                    .ToList();

                // The row is written after the large objects and leaves the data column empty,
                // since the header carries the chunk ids.
                QueryExtensions.ExecuteNonQuery(
                    $"INSERT INTO reports(report_id, header) VALUES({result.Header.Report.Id}, :header)",
                    new NpgsqlParameter("header", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = ProtoHelper.SerializeToBytes(result.Header) });

                stopwatch.Stop();
                LogSessions.RangeResearch.LogMessage($"Report saved for {stopwatch.Elapsed}");
            }

            if (result == null)
                throw new ArgumentNullException(nameof(result));

            // Removes any previous row and its large objects so that the insert below does not
            // meet an existing report id.
            DeleteReport(result.Header.Report.Id);
            LogSessions.RangeResearch.EnterMethod(nameof(SaveReport));
            var stopwatch = Stopwatch.StartNew();

            // Example: 60,000,000 hands with no filter data still goes to bytea, because there is
            // nothing to split the result on.
            if (result.Data.Data == null || result.Data.Data.HandsCount < MaxHandsToStoreAsBytea)
                SaveAsByteArray(stopwatch);
            else if (result.Data.Data.FiltersData.Count > 0)
                SaveAsLargeObjectArray(stopwatch);
            else
                SaveAsByteArray(stopwatch);

            LogSessions.RangeResearch.LeaveMethod(nameof(SaveReport));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer)
        {
            var header = GetReportHeader(reportId);

            // No header means no row for this id.
            if (header == null)
                return null;

            if (header.IsSavedAsLargeObjects)
            {
                // Any failure while reading the chunks is logged once as a warning, and null is
                // returned, the same value a missing report gives.
                try
                {
                    return RangeReportResultData.FromSplittedData(
                        header.LargeObjectIds.ToList(x => PgDatabaseHelper.DeserializeLargeObject<RangeReportResultData>(x)));
                }
                catch (Exception exception)
                {
                    LogSessions.RangeResearch.LogExceptionUnique("in RangeResearchDb.GetReportData", exception, null, Level.Warning);
                    return null;
                }
            }
            else
                return QueryExtensions
                    .ExecuteQuery($"SELECT data FROM reports WHERE report_id = {reportId}", dr => ProtoHelper.Deserialize<RangeReportResultData>((byte[])dr[0]))
                    .FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData GetReportData(IEnumerable<NicknameRoom> players, IRangeReportBuildObserver observer, int gameTypeOptionId, CancellationToken cancellationToken)
        {
            var gameTypeDataFull = new GameTypeStatData();
            var database = new PsdFromDatabaseProvider() { IgnoreReportData = true, PsdProtoModel = PlayerStatisticsData.RangeReseachTypeModel };

            foreach (var nr in players)
            {
                // Cancellation ends the loop early and returns the data merged so far.
                if (cancellationToken.IsCancellationRequested)
                    break;

                var psd = database.GetPsd(nr);

                if (psd != null)
                {
                    var gameTypeData = psd.GetGameTypeDataFull(gameTypeOptionId);

                    if (gameTypeData != null)
                        gameTypeDataFull.AddData(gameTypeData);
                }

                // Called once for every player processed, including players with no stored data.
                if (observer != null)
                    observer.OnPlayersDataLoaded();
            }

            return gameTypeDataFull;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasData(int reportId)
        {
            // Reports existence by checking that the query result equals 1.
            return QueryExtensions.ExecuteInt($"SELECT 1 FROM reports WHERE report_id = {reportId}") == 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteReport(int reportId)
        {
            var header = GetReportHeader(reportId);

            // The chunks are deleted before the row because the header in that row is where their
            // ids are listed. A failure is logged, and the row is still deleted.
            if (header?.IsSavedAsLargeObjects == true)
                try
                {
                    header.LargeObjectIds?.ForEach(PgDatabaseHelper.DeleteLargeObject);
                }
                catch (Exception exception)
                {
                    LogSessions.RangeResearch.LogExceptionUnique("in RangeResearchDb.DeleteReport", exception, null, Level.Warning);
                }
            
            QueryExtensions.ExecuteNonQuery(
                $"DELETE FROM reports WHERE report_id = {reportId}");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<RangeReportResultHeader> GetAllReportHeaders()
        {
            return QueryExtensions.ExecuteQuery("SELECT header FROM reports", dr => ProtoHelper.Deserialize<RangeReportResultHeader>((byte[])dr[0]));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearReportsData()
        {
            // Only the header column is rewritten; the data column and large objects are not
            // touched here.
            foreach (var header in GetAllReportHeaders())
            {
                header.ClearData();
                SaveReportHeader(header);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RangeReportResultHeader GetReportHeader(int reportId)
        {
            return QueryExtensions
                .ExecuteQuery($"SELECT header FROM reports WHERE report_id = {reportId}", dr => ProtoHelper.Deserialize<RangeReportResultHeader>((byte[])dr[0]))
                .FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveReportHeader(RangeReportResultHeader header)
        {
            // This is an UPDATE, so it only changes an existing row and never creates one.
            QueryExtensions.ExecuteNonQuery($"UPDATE reports SET header = :header WHERE report_id = {header.Report.Id}",
                new NpgsqlParameter("header", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = ProtoHelper.SerializeToBytes(header) });
        }
    }
}
