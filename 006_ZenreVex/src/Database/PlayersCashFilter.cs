/*
 * Describes a cash-game player filter as eight numeric ranges stored with protobuf-net; IsDefault
 * tells whether every range still has the bounds the constructor gives it.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Database
{
	[ProtoContract]
	public class PlayersCashFilter
	{
		[ProtoMember(1)]
		public Range HandsRange;

		[ProtoMember(2)]
		public Range VpipRange;

		[ProtoMember(3)]
		public Range PfrRange;

		[ProtoMember(4)]
		public Range WonRange;

		[ProtoMember(5)]
		public Range WonEvRange;

		[ProtoMember(6)]
		public Range WinRateRange;

		[ProtoMember(7)]
		public Range EvWinRateRange;

		[ProtoMember(8)]
		public Range WonFromHeroRange;

		/// <summary>
		/// A new filter is the default one (see IsDefault), which lets every player through.
		/// </summary>
		public PlayersCashFilter()
		{
			HandsRange = new Range(0, double.PositiveInfinity);
			// VPIP and PFR are percentages, so their widest range is 0 to 100 rather than
			// unbounded.
			VpipRange = new Range(0, 100);
			PfrRange = new Range(0, 100);
			WonRange = new Range(double.NegativeInfinity, double.PositiveInfinity);
			WonEvRange = new Range(double.NegativeInfinity, double.PositiveInfinity);
			WinRateRange = new Range(double.NegativeInfinity, double.PositiveInfinity);
			EvWinRateRange = new Range(double.NegativeInfinity, double.PositiveInfinity);
			WonFromHeroRange = new Range(double.NegativeInfinity, double.PositiveInfinity);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsDefault()
		{
			// Each check is named after the bounds its field gets in the constructor; changing a
			// default there needs the matching check here changed too.
			return HandsRange.IsZeroToInf &&
			       VpipRange.IsFrom0To100 &&
			       PfrRange.IsFrom0To100 &&
			       WonRange.IsInfToInf &&
			       WonEvRange.IsInfToInf &&
			       WinRateRange.IsInfToInf &&
			       EvWinRateRange.IsInfToInf &&
			       WonFromHeroRange.IsInfToInf;
		}
	}
}
