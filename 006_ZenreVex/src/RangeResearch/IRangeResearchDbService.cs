/*
 * Stores range reports: saves full results or headers alone, loads data for one game-type option
 * while reporting progress to an observer, and checks, deletes or clears stored reports.
 */
using System.Collections.Generic;
using ZenreVex.Replayer;

namespace ZenreVex.RangeResearch
{
    public interface IRangeResearchDbService
    {
        void SaveReport(RangeReportResult result);

        RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer);

        bool HasData(int reportId);

        void DeleteReport(int reportId);

        RangeReportResultHeader GetReportHeader(int reportId);

        IEnumerable<RangeReportResultHeader> GetAllReportHeaders();

        void ClearReportsData();

        void SaveReportHeader(RangeReportResultHeader header);

    }
}
