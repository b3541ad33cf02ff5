/*
 * Counts how often each tournament finishing place occurs and gives each place's share of all
 * finishes as a percentage. AddPlace puts places 1 to 10 in buckets of their own, puts every place
 * above 10 into index 11, and raises TotalPlaces. Each Places getter divides its bucket by
 * TotalPlaces. PlaceCounts is not created here, so it must be given an array of at least 12
 * elements before AddPlace or any getter is used.
 */
using System;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.DataModel
{
	public class TournamentsPlacesData
	{
		/// <summary>
		/// Count of finishes on every place. Last element - for places above 10.
		/// </summary>
		public int[] PlaceCounts;

		/// <summary>
		/// All tournaments count
		/// </summary>
		public int TotalPlaces;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TournamentsPlacesData AddPlace(int place)
		{
			if (place < 0)
			{
				// A negative place is rejected before any count changes.
				throw new ArgumentException($"place can't be {place}");
			}

			// Place 3 raises index 3, while places 11, 14 and 40 all raise index 11. Place 0 is
			// accepted and counted at index 0, which no getter reads.
			PlaceCounts[place < 11 ? place : 11]++;
			// Place 0 also raises TotalPlaces, so if zeros are recorded the eleven percentages add
			// up to less than 100.
			TotalPlaces++;

			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetPlaceCount(int place) => PlaceCounts[place < 11 ? place : 11];

		public double Places1st
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (TotalPlaces != 0)
				{
					// With 3 wins in 40 tournaments this is 3 / 40 * 100 = 7.5 before Rounded(1).
					// The cast to double avoids integer division, which would give 0.
					return ((double) GetPlaceCount(1) / TotalPlaces * 100).Rounded(1);
				}

				// Without this guard, 0 / 0 in doubles would give NaN rather than 0.
				return 0;
			}
		}

		public double Places2st
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (TotalPlaces != 0)
				{
					return ((double) GetPlaceCount(2) / TotalPlaces * 100).Rounded(1);
				}

				return 0;
			}
		}

		public double Places3st
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (TotalPlaces != 0)
				{
					return ((double) GetPlaceCount(3) / TotalPlaces * 100).Rounded(1);
				}

				return 0;
			}
		}

		public double Places4st
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (TotalPlaces != 0)
				{
					return ((double) GetPlaceCount(4) / TotalPlaces * 100).Rounded(1);
				}

				return 0;
			}
		}

		public double Places5st
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (TotalPlaces != 0)
				{
					return ((double) GetPlaceCount(5) / TotalPlaces * 100).Rounded(1);
				}

				return 0;
			}
		}

		public double Places6st
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (TotalPlaces != 0)
				{
					return ((double) GetPlaceCount(6) / TotalPlaces * 100).Rounded(1);
				}

				return 0;
			}
		}

		public double Places7st
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (TotalPlaces != 0)
				{
					return ((double) GetPlaceCount(7) / TotalPlaces * 100).Rounded(1);
				}

				return 0;
			}
		}

		public double Places8st
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (TotalPlaces != 0)
				{
					return ((double) GetPlaceCount(8) / TotalPlaces * 100).Rounded(1);
				}

				return 0;
			}
		}

		public double Places9st
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (TotalPlaces != 0)
				{
					return ((double) GetPlaceCount(9) / TotalPlaces * 100).Rounded(1);
				}

				return 0;
			}
		}

		public double Places10st
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (TotalPlaces != 0)
				{
					return ((double) GetPlaceCount(10) / TotalPlaces * 100).Rounded(1);
				}

				return 0;
			}
		}

		public double Places11Higher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (TotalPlaces != 0)
				{
					// This reads the index-11 bucket, which holds every place above 10.
					return ((double) GetPlaceCount(11) / TotalPlaces * 100).Rounded(1);
				}

				return 0;
			}
		}
	}
}
