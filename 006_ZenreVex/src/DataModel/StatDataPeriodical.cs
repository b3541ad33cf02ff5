/*
 * Holds 16-bit case and opportunity counts for a date span, serialized by protobuf-net. Clone
 * copies the dates, then AddData copies the counts.
 */
using ProtoBuf;
using System;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public class StatDataPeriodical
		: global::Common.ICloneable<StatDataPeriodical>
	{
		[ProtoMember(1)]
		public UInt16 StartDate;

		[ProtoMember(2)]
		public UInt16 EndDate;

		[ProtoMember(3)]
		public UInt16 Cases;

		[ProtoMember(4)]
		public UInt16 Opps;

		public StatDataPeriodical AddData(StatDataPeriodical data)
		{
			// In an unchecked context these sums wrap around, so 65535 + 1 gives 0.
			Cases += data.Cases;
			Opps += data.Opps;

			return this;
		}

		public StatDataPeriodical Clone()
		{
			return new StatDataPeriodical
			{
				StartDate = StartDate,
				EndDate = EndDate
			}.AddData(this);
		}
	}
}
