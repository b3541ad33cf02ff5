/*
 * Converts poker streets between short codes, long names, the Streets and Street enums and a
 * HandStage, and steps to the neighbouring street. Unknown values throw in most conversions,
 * except ToLongAbbr, which returns null.
 */
using System;
using ClientServerCommon;
using JalriVo;

namespace ZenreVex.Poker
{
	public static class StreetsExtensions
	{
		public static Streets ToStreet(this string streetStr)
		{
			// Codes are case-sensitive: only "PF", "F", "T" and "R" parse. Anything else,
			// including lowercase, throws ArgumentException naming the input.
			switch (streetStr)
			{
				case "F":
					return Streets.Flop;
				case "T":
					return Streets.Turn;
				default:
					if (streetStr == "PF")
						return Streets.Preflop;
					if (streetStr == "R")
						return Streets.River;
					throw new ArgumentException(
						string.Format("Can't convert \"{0}\" to Street", streetStr));
			}
		}

		public static string ToShortAbbr(this Streets street)
		{
			// Gives back the codes that ToStreet(string) accepts, so the two round-trip for the
			// four streets.
			switch (street)
			{
				case Streets.Preflop:
					return "PF";
				case Streets.Flop:
					return "F";
				case Streets.Turn:
					return "T";
				case Streets.River:
					return "R";
				default:
					throw new NotImplementedException();
			}
		}

		public static string ToLongAbbr(this Streets street)
		{
			switch (street)
			{
				case Streets.Preflop:
					return "Preflop";
				case Streets.Flop:
					return "Flop";
				case Streets.Turn:
					return "Turn";
				case Streets.River:
					return "River";
			}

			return null;
		}

		/// <summary>
		/// River has no next street and returns null; values outside the four streets throw
		/// NotImplementedException.
		/// </summary>
		public static Streets? NextStreet(this Streets street)
		{
			switch (street)
			{
				case Streets.Preflop:
					return Streets.Flop;
				case Streets.Flop:
					return Streets.Turn;
				case Streets.Turn:
					return Streets.River;
				case Streets.River:
					return null;
				default:
					throw new NotImplementedException();
			}
		}

		public static Streets? PreviousStreet(this Streets street)
		{
			// Preflop has no previous street and returns null; values outside the four streets
			// throw InvalidOperationException.
			switch (street)
			{
				case Streets.Preflop:
					return null;
				case Streets.Flop:
					return Streets.Preflop;
				case Streets.Turn:
					return Streets.Flop;
				case Streets.River:
					return Streets.Turn;
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// ToStreets and ToStreet(Streets) map the same four members one to one between the two
		/// enums, and throw InvalidOperationException on anything else.
		/// </summary>
		public static Streets ToStreets(this Street street)
		{
			switch (street)
			{
				case Street.Preflop:
					return Streets.Preflop;
				case Street.Flop:
					return Streets.Flop;
				case Street.Turn:
					return Streets.Turn;
				case Street.River:
					return Streets.River;
				default:
					throw new InvalidOperationException();
			}
		}

		public static Street ToStreet(this Streets street)
		{
			switch (street)
			{
				case Streets.Preflop:
					return Street.Preflop;
				case Streets.Flop:
					return Street.Flop;
				case Streets.Turn:
					return Street.Turn;
				case Streets.River:
					return Street.River;
				default:
					throw new InvalidOperationException();
			}
		}

		public static HandStage ToHandStage(this Streets street)
		{
			// Any non-zero value is Postflop, so only a zero value yields Preflop.
			if (street != 0)
				return HandStage.Postflop;
			return HandStage.Preflop;
		}

		public static int GetStreetIndex(this Streets street)
		{
			// Zero maps to index 0 and any other value v to v - 2, e.g. 3 gives 1.
			if (street == 0) 
				return 0;
			return (int)street - 2;
		}
	}
}
