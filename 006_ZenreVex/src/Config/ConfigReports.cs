using Common;
using ZenreVex.DataView;
using ZenreVex.DataView.Reports;
using ZenreVex.Poker;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace ZenreVex.Config
{
	[Serializable]
	[ProtoContract]
	public class ConfigReports : SingleFileObject<ConfigReports>
	{
		static ConfigReports _i;
		public static ConfigReports I
		{
			get
			{
				if (_i == null)
					_i = new ConfigReports().Load();

				return _i;
			}
		}

		/// <summary>
		/// IsRequired makes protobuf-net write this flag even when false. It defaults to true, so
		/// cash reports are selected initially.
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public bool IsCashReportsSelected = true;

		[ProtoMember(2)]
		public Dictionary<ReportTypes, ReportFiltersStateInfo> CashReportFilters = new Dictionary<ReportTypes, ReportFiltersStateInfo>();

		[ProtoMember(3)]
		public Dictionary<ReportTypes, ReportFiltersStateInfo> TournamentsReportFilters = new Dictionary<ReportTypes, ReportFiltersStateInfo>();

		[ProtoMember(4)]
		public int LastSelectedAliasId = 0;

		[ProtoMember(5)]
		public NicknameRoom? LastSelectedPlayer = null;

		[ProtoMember(6)]
		public Dictionary<ReportTypes, ReportDateRange> CashReportDateRanges = new Dictionary<ReportTypes, ReportDateRange>();

		[ProtoMember(7)]
		public Dictionary<ReportTypes, ReportDateRange> TournamentsReportDateRanges = new Dictionary<ReportTypes, ReportDateRange>();

		[ProtoMember(8)]
		public int MaxLastFiltersCount = 5;

		public bool ToBuildReportOn(NicknameRoom nicknameRoom)
		{
			return false;
		}

		public ReportDateRange GetDateRange(ReportTypes reportType, bool isTournamentReport)
		{
			// When the lookup yields null, a fresh AllTime range is returned but not stored. For
			// example, a report type that was never set gives AllTime true, and the dictionary
			// stays unchanged until SetDateRange is called.
			ReportDateRange dateRangeInfo = (isTournamentReport ? TournamentsReportDateRanges : CashReportDateRanges).GetValue(reportType);
			if (dateRangeInfo == null)
				dateRangeInfo = new ReportDateRange { AllTime = true };

			return dateRangeInfo;
		}

		public void SetDateRange(ReportTypes reportType, ReportDateRange reportDateRange, bool isTournamentReport)
		{
			(isTournamentReport ? TournamentsReportDateRanges : CashReportDateRanges).AddOrSet(reportType, reportDateRange);
		}

		public ReportFiltersStateInfo GetLastFiltersInfo(ReportTypes reportType, bool isTourney)
		{
			// Unlike GetDateRange, this builds no default and returns whatever the lookup yields.
			return (isTourney ? TournamentsReportFilters : CashReportFilters).GetValue(reportType);
		}

		public void SetLastFiltersInfo(ReportTypes reportType, bool isTourney, ReportFiltersStateInfo filtersStateInfo)
		{
			if (isTourney)
				TournamentsReportFilters.AddOrSet(reportType, filtersStateInfo);
			else
				CashReportFilters.AddOrSet(reportType, filtersStateInfo);
		}

		public const string ReportFilterFileExtension = ".repf";
	}
}
