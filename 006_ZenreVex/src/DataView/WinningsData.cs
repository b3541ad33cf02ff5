/*
 * Accumulates winnings totals over a set of hands: amount won, all-in EV and rake in a currency,
 * the same won and EV figures in big blinds, and a hand count. Add(ReportHandData) folds in one
 * hand, and Add(WinningsData) merges another total; both return this so calls can be chained.
 * WinRate and EvWinRate express the big-blind totals per 100 hands.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
	public class WinningsData
	{
		/// <summary>
		/// Empty totals of cash hands, in the main currency.
		/// </summary>
		public static WinningsData InMainCurrency()
		{
			// Totals start at zero in the configured main currency with the main units, ready for
			// Add calls.
			return new WinningsData { Currency = ConfigCurrencies.I.MainCurrency, AmountUnits = ConfigCurrencies.MainUnits };
		}

		public double AmountWon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _amountWon;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _amountWon = value;
		}
		private double _amountWon;

		public double AllinEv
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _allinEv;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _allinEv = value;
		}
		private double _allinEv;

		public double AmountWonInBB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _amountWonInBB;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _amountWonInBB = value;
		}
		private double _amountWonInBB;

		public double AllInEvInBB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _allInEvInBB;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _allInEvInBB = value;
		}
		private double _allInEvInBB;

		public double RakePaid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _rakePaid;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _rakePaid = value;
		}
		private double _rakePaid;

		public int HandsCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _handsCount;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _handsCount = value;
		}
		private int _handsCount;

		public AmountUnits AmountUnits
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _amountUnits;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _amountUnits = value;
		}
		private AmountUnits _amountUnits;

		public Currencies Currency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _currency;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _currency = value;
		}
		private Currencies _currency;

		public double WinRate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (HandsCount <= 0)
					return 0;

				// Big blinds per 100 hands; for example, 12.34 BB over 500 hands gives 2.468
				// before Rounded(1). With zero hands, the check above returns 0 instead of
				// dividing.
				return (AmountWonInBB * 100 / HandsCount).Rounded(1);
			}
		}

		public double EvWinRate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (HandsCount <= 0)
					return 0;

				return (AllInEvInBB * 100 / HandsCount).Rounded(1);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WinningsData Add(ReportHandData reportHandData)
		{
			// Tournament amounts are added as they are, with no conversion and no rake. Cash
			// amounts are converted from the hand's currency to this Currency and then divided by
			// 100.
			if (reportHandData.IsTourney)
			{
				AmountWon += reportHandData.AmountWon;
				// All-in EV is the amount won plus the hand's EV difference.
				AllinEv += reportHandData.AmountWon + reportHandData.AllInEvDiff;
			}
			else
			{
				AmountWon += CurrencyExtensions.ConvertCurrencies(reportHandData.AmountWon, reportHandData.Currency, Currency) / 100d;
				AllinEv += CurrencyExtensions.ConvertCurrencies(reportHandData.AmountWon + reportHandData.AllInEvDiff, reportHandData.Currency, Currency) / 100d;
				RakePaid += CurrencyExtensions.ConvertCurrencies(reportHandData.RakePaid, reportHandData.Currency, Currency) / 100d;
			}

			// Big-blind figures use the raw unconverted amount over the hand's own BBAmount; for
			// example, 300 won at a BBAmount of 50 adds 6 BB.
			AmountWonInBB += reportHandData.AmountWon / (double)reportHandData.BBAmount;
			AllInEvInBB += (reportHandData.AmountWon + reportHandData.AllInEvDiff) / (double)reportHandData.BBAmount;
			HandsCount++;

			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WinningsData Add(WinningsData data)
		{
			// Totals in different units can be merged only if both are currencies, in which case
			// they are converted; any other mix throws.
			if (data.AmountUnits != AmountUnits)
			{
				if (data.AmountUnits.IsCurrency() && AmountUnits.IsCurrency())
				{
					AmountWon += data.AmountWon.ConvertCurrencies(data.Currency, Currency);
					RakePaid += data.RakePaid.ConvertCurrencies(data.Currency, Currency);
					AllinEv += data.AllinEv.ConvertCurrencies(data.Currency, Currency);
				}
				else
					throw new InvalidOperationException(
						$"Trying to combine WinningsData in {this.AmountUnits} with  {data.AmountUnits}");
			}
			else
			{
				AmountWon += data.AmountWon;
				RakePaid += data.RakePaid;
				AllinEv += data.AllinEv;
			}
			// Big-blind totals and hand counts are unit-free, so they are added in both branches
			// without conversion.
			AmountWonInBB += data.AmountWonInBB;
			AllInEvInBB += data.AllInEvInBB;

			HandsCount += data.HandsCount;

			return this;
		}

	}
}
