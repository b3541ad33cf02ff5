namespace ZenreVex.DataView
{
	using System;
	using Common;
	using global::Common;
	using Poker;

	/// <summary>
	/// Аггрегации итогов по выигрышам в турнирах
	/// </summary>
	public class TournamentWinGraphSummary
	{
		/// <summary>
		/// Первая дата в выборке
		/// </summary>
		public DateTime DateStarts { get; set; }

		/// <summary>
		/// Последняя дата в выборке
		/// </summary>
		public DateTime DateEnds { get; set; }

		/// <summary>
		/// Количество турниров
		/// </summary>
		public int TournamentsCount { get; private set; }

		/// <summary>
		/// Выиграши
		/// </summary>
		public double Prizes { get; private set; }

		/// <summary>
		/// Затраты
		/// </summary>
		public double BuyIns { get; private set; }

		/// <summary>
		/// Средний Roi (доля)
		/// </summary>
		public double Roi { get; private set; }

		/// <summary>
		/// Roi is stored as a fraction, so a Roi of 0.1234 shows as 12.34.
		/// </summary>
		public double RoiInPercents => (this.Roi * 100).Rounded(2);

		public double NetWon => this.Prizes - this.BuyIns;

		public Currencies Currency { get; set; }

		private int roiTournamentsCount;

		/// <summary>
		/// Увеличие выигрышей по указанному
		/// </summary>
		public void IncrementWinnings(double prize, double buyins)
		{
			// Tournaments with no buy-in still count but leave Roi unchanged, which avoids
			// dividing by zero.
			if (buyins > 0)
			{
				// Running mean of per-tournament ROI, computed before the count grows: with Roi
				// 0.5 over 1 tournament, prize 30 and buy-in 10 give (0.5 + 2) / 2 = 1.25.
				this.Roi = (this.Roi * this.roiTournamentsCount + (prize - buyins) / buyins) / (this.roiTournamentsCount + 1);
				this.roiTournamentsCount++;
			}

			this.TournamentsCount++;
			this.Prizes += prize;
			this.BuyIns += buyins;
		}
	}
}
