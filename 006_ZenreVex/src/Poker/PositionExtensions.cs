/*
 * Maps poker seat positions, held as a bit-flag Positions enum, to and from text, distances to the
 * button and neighbouring seats. Single seats are one bit each, so moving to the next or previous
 * seat doubles or halves the value, and a seat's index is its bit number. Wrap-around to BB or
 * Straddle is decided by the table size. The preflop and general position checks compare raw enum
 * values, while the postflop check compares DistanceToBtn. The constants, ToStringRepresentation,
 * GetDescription, Intersect and Overlaps treat a value as a set of seats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
	public static class PositionExtensions
	{
		/// <summary>
		/// Union of all eleven seat flags; AllPositionsExceptStraddle and AllExceptBB each drop one
		/// of them.
		/// </summary>
		public const Positions AllPositions = Positions.Straddle
											| Positions.UTG
											| Positions.UTG1
											| Positions.UTG2
											| Positions.MP
											| Positions.MP1
											| Positions.MP2
											| Positions.CO
											| Positions.BTN
											| Positions.SB
											| Positions.BB;

		public const Positions AllPositionsExceptStraddle = Positions.UTG
											| Positions.UTG1
											| Positions.UTG2
											| Positions.MP
											| Positions.MP1
											| Positions.MP2
											| Positions.CO
											| Positions.BTN
											| Positions.SB
											| Positions.BB;

		public const Positions EarlyPositions = Positions.UTG
											| Positions.UTG1
											| Positions.UTG2
											| Positions.MP
											| Positions.MP1
											| Positions.MP2;

		/// <summary>
		/// Includes Straddle alongside SB and BB, so a set test against Blinds also matches the
		/// straddle seat.
		/// </summary>
		public const Positions Blinds = Positions.Straddle | Positions.SB | Positions.BB;

		public const Positions BtnCo = Positions.CO | Positions.BTN;

		public const Positions AllExceptBB = Positions.Straddle
											| Positions.UTG
											| Positions.UTG1
											| Positions.UTG2
											| Positions.MP
											| Positions.MP1
											| Positions.MP2
											| Positions.CO
											| Positions.BTN
											| Positions.SB;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Positions ToPosition(this string str)
		{
			// Matching is case-insensitive through ToUpper, so both "STRADDLE" and the "Straddle"
			// that ToPosAbbr emits parse. A null string throws NullReferenceException here, and
			// any other unknown text throws ArgumentException carrying the input.
			switch (str.ToUpper())
			{
				case "BB":
					return Positions.BB;
				case "SB":
					return Positions.SB;
				case "BTN":
					return Positions.BTN;
				case "CO":
					return Positions.CO;
				case "MP2":
					return Positions.MP2;
				case "MP1":
					return Positions.MP1;
				case "MP":
					return Positions.MP;
				case "UTG2":
					return Positions.UTG2;
				case "UTG1":
					return Positions.UTG1;
				case "UTG":
					return Positions.UTG;
				case "STRADDLE":
					return Positions.Straddle;
				default:
					throw new ArgumentException("ToPosition: " + str);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int DistanceToBtn(this Positions pos)
		{
			// Seats are counted from the button: BTN 0, CO 1, on up to UTG 7, then BB 8 and SB 9.
			// Straddle shares 7 with UTG. Zero or any multi-flag value throws
			// NotImplementedException.
			switch (pos)
			{
				case Positions.BB:
					return 8;
				case Positions.SB:
					return 9;
				case Positions.BTN:
					return 0;
				case Positions.CO:
					return 1;
				case Positions.MP2:
					return 2;
				case Positions.MP1:
					return 3;
				case Positions.MP:
					return 4;
				case Positions.UTG2:
					return 5;
				case Positions.UTG1:
					return 6;
				case Positions.UTG:
					return 7;
				case Positions.Straddle:
					return 7;
				default:
					throw new NotImplementedException();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToPosAbbr(this Positions pos)
		{
			// Only a single flag has a name; zero or a combined value returns null.
			switch (pos)
			{
				case Positions.BB:
					return "BB";
				case Positions.SB:
					return "SB";
				case Positions.BTN:
					return "BTN";
				case Positions.CO:
					return "CO";
				case Positions.MP2:
					return "MP2";
				case Positions.MP1:
					return "MP1";
				case Positions.MP:
					return "MP";
				case Positions.UTG2:
					return "UTG2";
				case Positions.UTG1:
					return "UTG1";
				case Positions.UTG:
					return "UTG";
				case Positions.Straddle:
					return "Straddle";
				default:
					return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToPosAbbr(this Positions pos, int tableSize)
		{
			// At six seats or fewer, MP2 is shown as "MP" and MP1 as "UTG". Every other seat, and
			// every seat at larger tables, uses the plain abbreviation.
			if (tableSize <= 6)
			{
				switch (pos)
				{
					case Positions.MP2:
						return "MP";
					case Positions.MP1:
						return "UTG";
				}
			}

			return ToPosAbbr(pos);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Positions GetNextPosition(this Positions pos, int tableSize, bool hasStraddle)
		{
			// Doubling moves to the next higher bit. The wrap test runs before the straddle test:
			// with tableSize 6, a seat of value 32 gives 64 > 32 and returns BB. With a straddle,
			// value 16 (1 << 4) returns Straddle instead of 32.
			var iPos = (int) pos << 1;
			if (iPos > 1 << (tableSize - 1)) return Positions.BB;
			if (hasStraddle && (int) pos == 1 << (tableSize - 2))
				return Positions.Straddle;
			return (Positions) iPos;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public static Positions GetNextPositionToTheLeft(this Positions pos, int playerCount, bool hasStraddle)
		{
		    // Walks the opposite way to GetNextPosition. BB steps back to Straddle when there is
		    // one, otherwise to the highest seat bit, e.g. 32 for six players. Straddle steps back
		    // to bit playerCount - 2, and every other seat halves its value.
		    if (pos == Positions.BB)
		    { 
		        if (hasStraddle)
		            return Positions.Straddle;
		        return (Positions) (1 << (playerCount - 1));
		    }

		    if (pos == Positions.Straddle)
		    { 
                return (Positions)(1 << (playerCount - 2));
            }

		    return (Positions)((int)pos >> 1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsInPosition(this Positions pos, Positions herosPos, int activePlayersCount,
			bool hasStraddle)
		{
		    // With a straddle, the straddle seat is in position only against the blinds, and a
		    // straddling hero is out of position only against the blinds.
		    if(hasStraddle)
		    {
                if(pos == Positions.Straddle) return (herosPos == Positions.BB || herosPos == Positions.SB);
                if (herosPos == Positions.Straddle) return (pos != Positions.BB && pos != Positions.SB);
            }

            // Heads-up, only SB counts as in position. Beyond that, a zero seat on either side is
            // never in position, and BB is in position only against SB. Any value below BTN's
            // never is, while a value lower than the hero's is. Otherwise pos is in position only
            // when the hero is at or below SB's value.
            if (activePlayersCount == 2) return pos == Positions.SB;

            if (pos == 0 || herosPos == 0) return false;
                
            if (pos == Positions.BB) return herosPos == Positions.SB;

            if (pos < Positions.BTN) return false;

            if (pos < herosPos) return true;
		    
            return herosPos <= Positions.SB;
		}

		/// <summary>
		/// Postflop the button acts last and the small blind first, so the seat nearer the button
		/// (DistanceToBtn) is in position.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsInPositionPostflop(this Positions pos, Positions otherPos)
		{
			// Example: BTN (0) against CO (1) is true, and BB (8) against SB (9) is true. Straddle
			// and UTG tie at 7, so neither is in position against the other.
			return pos.DistanceToBtn() < otherPos.DistanceToBtn();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsInPositionPreflop(this Positions pos, Positions heroPos, bool HasStraddle)
		{
			// The straddle seat always counts as in position and a straddling hero never does;
			// otherwise the numerically smaller flag is in position.
			if (HasStraddle)
			{
				if (pos == Positions.Straddle)
					return true;
				if (heroPos == Positions.Straddle)
					return false;
			}

			return pos < heroPos;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public static bool Intersect(this Positions pos1, Positions pos2)
		{
			// Zero on either side never intersects; otherwise the result is true when any flag is
			// shared, e.g. BtnCo with BTN.
			if (pos1 == 0 || pos2 == 0)
			{
				return false;
			}
			return (pos1 & pos2) > 0;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Overlaps(this Positions pos1, Positions pos2)
        {
            // True when pos2 adds no flag to pos1, i.e. pos2 is a subset of pos1, so a zero pos2
            // always passes.
            return (pos1 | pos2) == pos1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDescription(this Positions pos)
		{
			string result = null;

			// When all five flags UTG through MP1 are set, they collapse to one "UTG-MP1," entry
			// and are cleared, so the bit scan below does not list them again. The loop body runs
			// once and then breaks.
			var rangeEarly = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1;
			while (true)
			{
				if ((pos & rangeEarly) == rangeEarly)
				{
					result = "UTG-MP1,";
					pos ^= rangeEarly;
				}

				// Scans bits 10 down to 0, appending each set seat's abbreviation followed by a
				// comma, before CutLastChar is applied to the whole string.
				for (int i = 10; i >= 0; i--)
				{
					if (((int) pos & (1 << i)) > 0)
					{
						result += ((Positions) (1 << i)).ToPosAbbr() + ",";
					}
				}

				break;
			}



			return result.CutLastChar();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToStringRepresentation(this Positions positions)
		{
			List<Positions> posList;
			string posStr = null;
			Positions last, first, startPos;

			// A single flag returns its enum name and an empty set returns null. Larger sets are
			// sorted keyed on the negated value, so the largest flag comes first.
			posList = EnumHelper.GetFlags(positions).ToList();

			if (posList.Count == 1)
			{
				return positions.ToString();
			}

			if (posList.Count == 0)
			{
				return null;
			}

			posList.SortBy(x => -1 * (int) x);

			last = posList.Last();
			first = posList.First();
			startPos = first;

			// Walks the remaining flags, extending the current run while each flag is exactly half
			// the previous one (the next lower bit). When the run breaks, it is emitted through
			// GetRangeDesc. The last flag either closes the run or is appended on its own after
			// it.
			foreach (var pos in posList.NotEqual(first))
			{
				if ((int) startPos/(int) pos == 2 && pos != last)
				{
					startPos = pos;
					continue;
				}

				if (pos != last)
				{
					posStr += (posStr != null ? "," : "") + GetRangeDesc(first, startPos);
					first = pos;
					startPos = pos;
					continue;
				}

				posStr += posStr != null ? "," : "";
				if ((int) startPos/(int) pos == 2)
				{
					posStr += GetRangeDesc(first, pos);
				}
				else
				{
					posStr += GetRangeDesc(first, startPos);
					posStr += "," + pos;
				}
			}

			return posStr;
		}

		private static string GetRangeDesc(Positions a, Positions c)
		{
			var posStr = "";
			// One flag prints its name, and two adjacent flags (ratio 2, e.g. 8 and 4) are joined
			// with a comma. A longer run, such as 8 down to 2, becomes "first-last".
			if (a == c)
				posStr += a.ToString();
			else
				posStr += $"{a}{((int)a / (int)c == 2 ? "," : "-")}{c}";
			return posStr;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Positions GetPositionShifted(this Positions pos, int delta, int playersCount, bool hasStraddle)
		{
			int realPosIndex, realPos;

			// Without a straddle, the seat index moves down by delta and wraps only once by
			// playersCount, so delta must stay within one lap. Example: index 1, delta 3 and six
			// players give -2, wrapped to 4, returning 1 << 4.
			if (!hasStraddle)
			{
				realPosIndex = GetPositionIndex(pos) - delta;
				if (realPosIndex < 0)
				{
					realPosIndex = playersCount + realPosIndex;
				}
				else if (realPosIndex > playersCount - 1)
				{
					realPosIndex -= playersCount;
				}
				return (Positions) (1 << realPosIndex);
			}

			switch (pos)
			{
				case Positions.Straddle:
					// With a straddle, Straddle is treated as index -1 and the wrap threshold
					// drops to -1. A result of -1 or playersCount - 1 maps back to Straddle.
					realPos = -1 - delta;
					break;
				default:
					realPos = (GetPositionIndex(pos)) - delta;
					break;
			}

			if (realPos < -1)
			{
				realPos = playersCount + realPos;
			}
			else if (realPos > playersCount - 1)
			{
				realPos -= playersCount;
			}

			if (realPos == -1 || realPos == playersCount - 1)
			{
				return Positions.Straddle;
			}
			return (Positions) (1 << realPos);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetPositionIndex(this Positions pos)
		{
			// Returns the seat's bit number as the floor of log base 2, e.g. 16 gives 4.
			return (int)Math.Log((int)pos, 2);
		}
	}
}
