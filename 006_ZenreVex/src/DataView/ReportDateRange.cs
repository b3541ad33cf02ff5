/*
 * Stores a report's date filter as protobuf-serialized flags, counts and dates, and turns it into
 * a concrete DateRange on demand. GetDateRange reads the flags in a fixed order and the first set
 * one wins, so when two flags are set only the earlier one counts. Hits and Intersects both call
 * it and treat a null range, meaning no flag is set, as matching everything.
 */
using System;
using System.Linq;
using System.CodeDom.Compiler;
using ProtoBuf;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	[ProtoContract]
	public class ReportDateRange : IEquatable<ReportDateRange>
	{
		[ProtoMember(1)]
		public bool AllTime { get; set; }
		[ProtoMember(2)]
		public bool Today { get; set; }
		[ProtoMember(3)]
		public bool Yesterday { get; set; }
		[ProtoMember(4)]
		public bool ThisWeek { get; set; }
		[ProtoMember(5)]
		public bool LastWeek { get; set; }
		[ProtoMember(6)]
		public bool ThisMonth { get; set; }
		[ProtoMember(7)]
		public bool LastMonth { get; set; }
		[ProtoMember(8)]
		public bool ThisYear { get; set; }
		[ProtoMember(9)]
		public bool LastYear { get; set; }
		[ProtoMember(10)]
		public bool IsLastHoursSelected { get; set; }
		[ProtoMember(11)]
		public bool IsLastDaysSelected { get; set; }
		[ProtoMember(12)]
		public bool IsSpecificDatesSelected { get; set; }

		[ProtoMember(13)]
		public int LastHoursCount { get; set; }
		[ProtoMember(14)]
		public int LastDaysCount { get; set; }

		[ProtoMember(15)]
		public DateTime DateStarts { get; set; }
		[ProtoMember(16)]
		public DateTime DateEnds { get; set; }

		public bool Hits(DateTime date)
		{
			return GetDateRange()?.Contains(date) ?? true;
		}

		public bool Intersects(DateTime dateStart, DateTime dateEnd)
		{
			DateRange dateRange = GetDateRange();

			// Only the two endpoints are tested against the range.
			if (dateRange == null || dateRange.Contains(dateStart) || dateRange.Contains(dateEnd))
				return true;

			return false;
		}

		public DateRange GetDateRange()
		{
			// Read once so that every relative range in one call ends at the same moment.
			DateTime now = DateTime.Now;

			if (Today)
				return new DateRange(DateTime.Today, now);
			if (Yesterday)
				return new DateRange(DateTime.Today.AddDays(-1), DateTime.Today);
			if (ThisWeek)
				return new DateRange(now.StartOfWeek(DayOfWeek.Monday), now);
			// LastWeek, LastMonth and LastYear are rolling spans ending now, not previous calendar
			// periods.
			if (LastWeek)
				return new DateRange(now.AddDays(-7), now);
			if (ThisMonth)
				return new DateRange(new DateTime(now.Year, now.Month, 1), now);
			if (LastMonth)
				return new DateRange(now.AddMonths(-1), now);
			if (ThisYear)
				return new DateRange(new DateTime(now.Year, 1, 1), now);
			if (LastYear)
				return new DateRange(now.AddYears(-1), now);
			// A LastHoursCount of 0 gives a span from now to now.
			if (IsLastHoursSelected)
				return new DateRange(now.AddHours(-LastHoursCount), now);
			if (IsLastDaysSelected)
				return new DateRange(now.AddDays(-LastDaysCount), now);
			if (IsSpecificDatesSelected)
			{
				// an end date without a time includes that whole day
				if (DateEnds.Hour == 0)
				{
					// Only the hour and minute are checked, so an end of day D at 00:00 becomes
					// day D+1 at 00:00, covering all of day D; seconds are ignored.
					if (DateEnds.Minute == 0)
					{
						return new DateRange(DateStarts, DateEnds.AddDays(1));
					}
				}

				return new DateRange(DateStarts, DateEnds);
			}

			// AllTime comes after every other flag, so any other set flag overrides it.
			if (AllTime)
				return new DateRange(DateTime.MinValue, DateTime.MaxValue);

			// Null tells callers that no date filter applies.
			return null;
		}

		public bool Equals(ReportDateRange other)
		{
			// Compares every stored member, including the counts and dates that GetDateRange
			// ignores unless their flag is set.
			return AllTime == other.AllTime
				&& Today == other.Today
				&& Yesterday == other.Yesterday
				&& ThisWeek == other.ThisWeek
				&& LastWeek == other.LastWeek
				&& ThisMonth == other.ThisMonth
				&& LastMonth == other.LastMonth
				&& ThisYear == other.ThisYear
				&& LastYear == other.LastYear
				&& IsLastHoursSelected == other.IsLastHoursSelected
				&& IsLastDaysSelected == other.IsLastDaysSelected
				&& IsSpecificDatesSelected == other.IsSpecificDatesSelected
				&& LastHoursCount == other.LastHoursCount
				&& LastDaysCount == other.LastDaysCount
				&& DateStarts == other.DateStarts
				&& DateEnds == other.DateEnds;
		}
	}
}
