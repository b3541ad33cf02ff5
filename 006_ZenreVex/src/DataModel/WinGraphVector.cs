/*
 * Accumulates results for a win graph as a value type: hand count, money won overall, at showdown
 * and without showdown, and all-in EV, each kept in the main currency and in big blinds, plus
 * Period and TimePlayed spans. Hands are folded in one at a time by the vector-plus-ReportHandData
 * operator, which converts each hand's amounts and routes them to the showdown or non-showdown
 * total. Whole vectors combine by field-wise addition, and subtraction takes the difference of two
 * totals while scaling the hand count by Period. The unit methods pick the chip, big-blind or
 * converted currency value, and MaxAmount and MinAmount find the extremes of the shown curves for
 * axis bounds.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;

namespace ZenreVex.DataModel {
    /// <summary>
    /// As a struct it is copied on assignment, and every operator builds a new instance without
    /// changing its operands.
    /// </summary>
    public struct WinGraphVector : IEquatable<WinGraphVector> {
        /// <summary>
        /// Period is summed by vector addition; in subtraction it must not come out negative and it
        /// decides how HandsCount is scaled, while TimePlayed is only added and subtracted.
        /// </summary>
        public TimeSpan Period;
        public int      HandsCount;
        public double   AmountWon;
        public double   AmountWonAtSD;
        public double   AmountWonWithoutSD;
        /// <summary>
        /// Running total of each hand's amount won plus its all-in EV difference, so it differs
        /// from AmountWon by the summed EV differences.
        /// </summary>
        public double   AllinEV;

        public double AmountWonInBB;
        public double AmountWonAtSDInBB;
        public double AmountWonWithoutSDInBB;
        public double AllinEVInBB;
        public TimeSpan TimePlayed;

        /// <summary>
        /// For example, 12 hands and 350.5 won give "12; 350.5;", with the decimal separator taken
        /// from the current culture.
        /// </summary>
        public override string ToString( ) { return string.Format( "{0}; {1};", HandsCount, AmountWon ); }

        /// <summary> Appends value and returns new </summary>
        public static WinGraphVector operator +( WinGraphVector vector, ReportHandData data ) {
            // The amount and the EV difference are each converted to the main currency from the
            // hand's own currency, and separately divided by BBAmount in double, so a BBAmount of
            // zero yields infinity or NaN rather than an exception. Example: AmountWon 200 with
            // BBAmount 50 adds 4 to AmountWonInBB, and an AllInEvDiff of -100 adds a further -2 to
            // AllinEVInBB, net 2.
            double dataInMainTour = data.AmountWon.InMainCurrency( data.Currency );
            double dataInMainTourInBB = data.AmountWon / (double) data.BBAmount;
            double dataSdInMainTour = (double) data.AllInEvDiff.InMainCurrency( data.Currency );
            double dataSdInMainTourInBB = data.AllInEvDiff / (double) data.BBAmount;

            // The showdown and non-showdown totals are copied unchanged here so that exactly one
            // of them takes this hand's amount below, keeping their sum in step with AmountWon.
            WinGraphVector result = new WinGraphVector( ) {
                HandsCount = vector.HandsCount + 1,

                AmountWon = vector.AmountWon + dataInMainTour,
                AmountWonInBB = vector.AmountWonInBB + dataInMainTourInBB,

                AmountWonAtSD = vector.AmountWonAtSD,
                AmountWonAtSDInBB = vector.AmountWonAtSDInBB,

                AmountWonWithoutSD = vector.AmountWonWithoutSD,
                AmountWonWithoutSDInBB = vector.AmountWonWithoutSDInBB,

                AllinEV = vector.AllinEV + dataInMainTour + dataSdInMainTour,
                AllinEVInBB = vector.AllinEVInBB + dataInMainTourInBB + dataSdInMainTourInBB
            };

            //Win At Showdown
            if ( data.WentToSd ) {
                result.AmountWonAtSD += dataInMainTour;
                result.AmountWonAtSDInBB += dataInMainTourInBB;
            }
            //Simple Win
            else {
                result.AmountWonWithoutSD += dataInMainTour;
                result.AmountWonWithoutSDInBB += dataInMainTourInBB;
            }

            return result;
        }

        /// <summary> Adds funds and player's hands </summary>
        public static WinGraphVector operator +( WinGraphVector vector1, WinGraphVector vector2 ) {
            // Every field, Period and TimePlayed included, is added pairwise, so merging interval
            // totals in either order gives the same sums.
            WinGraphVector result = new WinGraphVector( ) {
                Period = vector1.Period + vector2.Period,
                HandsCount = vector1.HandsCount + vector2.HandsCount,

                AmountWon = vector1.AmountWon + vector2.AmountWon,
                AmountWonAtSD = vector1.AmountWonAtSD + vector2.AmountWonAtSD,
                AmountWonWithoutSD = vector1.AmountWonWithoutSD + vector2.AmountWonWithoutSD,

                AllinEV = vector1.AllinEV + vector2.AllinEV,

                AmountWonInBB = vector1.AmountWonInBB + vector2.AmountWonInBB,
                AmountWonAtSDInBB = vector1.AmountWonAtSDInBB + vector2.AmountWonAtSDInBB,
                AmountWonWithoutSDInBB = vector1.AmountWonWithoutSDInBB + vector2.AmountWonWithoutSDInBB,

                AllinEVInBB = vector1.AllinEVInBB + vector2.AllinEVInBB,

                TimePlayed = vector1.TimePlayed + vector2.TimePlayed
            };

            return result;
        }

        /// <summary> Substracts funds and time </summary>
        public static WinGraphVector operator -( WinGraphVector vector1, WinGraphVector vector2 ) {
            // Refuses a result with negative Period before any field is built; a Period of zero on
            // both sides subtracts the hand counts instead of scaling them, unless HandsCount is 1.
            if ( vector1.Period < vector2.Period ) throw new InvalidOperationException( String.Format( "{0} can't has negative {1}", nameof( WinGraphVector ), nameof( Period ) ) );

            // When scaling applies, the count is vector1's hands times the share of vector1's
            // Period that remains, not a difference of counts: 100 hands over 10 hours minus a
            // 4-hour vector gives 100 × 6/10 = 60. Math.Round uses banker's rounding, so 5 × 0.5
            // gives 2.
            WinGraphVector result = new WinGraphVector( ) {
                Period = vector1.Period - vector2.Period,
                HandsCount = vector1.HandsCount == 1 ? 1 : vector1.Period == TimeSpan.Zero ? vector1.HandsCount - vector2.HandsCount : (int) Math.Round( vector1.HandsCount * (vector1.Period - vector2.Period).Divide( vector1.Period ) ),

                AmountWon = vector1.AmountWon - vector2.AmountWon,
                AmountWonAtSD = vector1.AmountWonAtSD - vector2.AmountWonAtSD,
                AmountWonWithoutSD = vector1.AmountWonWithoutSD - vector2.AmountWonWithoutSD,

                AllinEV = vector1.AllinEV - vector2.AllinEV,

                AmountWonInBB = vector1.AmountWonInBB - vector2.AmountWonInBB,
                AmountWonAtSDInBB = vector1.AmountWonAtSDInBB - vector2.AmountWonAtSDInBB,
                AmountWonWithoutSDInBB = vector1.AmountWonWithoutSDInBB - vector2.AmountWonWithoutSDInBB,

                AllinEVInBB = vector1.AllinEVInBB - vector2.AllinEVInBB,

                TimePlayed = vector1.TimePlayed - vector2.TimePlayed
            };

            return result;
        }
        
        #region Equality

        /// <summary>
        /// Period, HandsCount and TimePlayed must match exactly, while every double field goes
        /// through IsAlmostEqual, so totals built from the same hands in a different order can
        /// still compare equal.
        /// </summary>
        public bool Equals( WinGraphVector other ) {
            return   Period.Equals( other.Period )
                   && HandsCount == other.HandsCount
                   && AmountWon.IsAlmostEqual( other.AmountWon )
                   && AmountWonAtSD.IsAlmostEqual( other.AmountWonAtSD )
                   && AmountWonWithoutSD.IsAlmostEqual( other.AmountWonWithoutSD )
                   && AllinEV.IsAlmostEqual( other.AllinEV )
                   && AmountWonInBB.IsAlmostEqual( other.AmountWonInBB )
                   && AmountWonAtSDInBB.IsAlmostEqual( other.AmountWonAtSDInBB )
                   && AmountWonWithoutSDInBB.IsAlmostEqual( other.AmountWonWithoutSDInBB )

                   && AllinEVInBB.IsAlmostEqual( other.AllinEVInBB )
                   && TimePlayed.Equals( other.TimePlayed );
        }

        #endregion

        #region Axis values in units

        /// <summary> Value in that units </summary>
        public double AmountWonInUnits( AmountUnits units ) {
            // Chip and big-blind units return stored fields directly; any other unit converts
            // AmountWon from the configured main currency to that unit's currency and then divides
            // by 100.
            if ( units == AmountUnits.Chip ) return AmountWon;
            if ( units == AmountUnits.BigBlind ) return AmountWonInBB;
            return AmountWon.ConvertCurrencies( ConfigCurrencies.I.MainCurrency, units.ToCurrencyOrCatch( ) ) / 100.0;
        }

        /// <summary> Value in that units </summary>
        public double AllInEvInUnits( AmountUnits units ) {
            // Same selection as AmountWonInUnits, applied to the all-in EV totals.
            if ( units == AmountUnits.Chip ) return AllinEV;
            if ( units == AmountUnits.BigBlind ) return AllinEVInBB;
            return AllinEV.ConvertCurrencies( ConfigCurrencies.I.MainCurrency, units.ToCurrencyOrCatch( ) ) / 100.0;
        }

        /// <summary> Converts value to units </summary>
        public static double ToUnits( double value, AmountUnits units ) {
            // Only Chip returns the value unchanged; every other unit, BigBlind included, is
            // converted from the main currency, and the result is not divided by 100.
            if ( units == AmountUnits.Chip ) return value;
            return value.ConvertCurrencies( ConfigCurrencies.I.MainCurrency, units.ToCurrencyOrCatch( ) );
        }

        /// <summary> Max value of curves, participated in graph if IsShownAt</summary>
        public double MaxAmount( WinGraphOptions options ) {
            // Each hidden curve is passed as double.MinValue, the lowest double, so it cannot be
            // picked over a shown curve.
            if ( options.AmountUnits == AmountUnits.BigBlind )
                return ComparisonHelper.Max( options.IsNetWonShown       ? AmountWonInBB : double.MinValue,
                                             options.IsWonAtSdShown      ? AmountWonAtSDInBB : double.MinValue,
                                             options.IsWonWithoutSdShown ? AmountWonWithoutSDInBB : double.MinValue,
                                             options.IsAllinEvShown      ? AllinEVInBB : double.MinValue );
            if ( options.AmountUnits == AmountUnits.Chip )
                return ComparisonHelper.Max( options.IsNetWonShown       ? AmountWon : double.MinValue,
                                             options.IsWonAtSdShown      ? AmountWonAtSD : double.MinValue,
                                             options.IsWonWithoutSdShown ? AmountWonWithoutSD : double.MinValue,
                                             options.IsAllinEvShown      ? AllinEV : double.MinValue );


            // For currency units the four main-currency values are compared first, and only the
            // winning value is converted.
            return ComparisonHelper.Max( options.IsNetWonShown       ? AmountWon : double.MinValue,
                                         options.IsWonAtSdShown      ? AmountWonAtSD : double.MinValue,
                                         options.IsWonWithoutSdShown ? AmountWonWithoutSD : double.MinValue,
                                         options.IsAllinEvShown      ? AllinEV : double.MinValue )
                     .ConvertCurrencies( ConfigCurrencies.I.MainCurrency, options.AmountUnits.ToCurrencyOrCatch( ) );
        }

        /// <summary> Min value of curves, participated in graph if IsShownAt </summary>
        public double MinAmount( WinGraphOptions options ) {
            // Hidden curves are passed as double.MaxValue, the highest double, so a shown curve is
            // always preferred.
            if ( options.AmountUnits == AmountUnits.BigBlind )
                return ComparisonHelper.Min( options.IsNetWonShown       ? AmountWonInBB : double.MaxValue,
                                             options.IsWonAtSdShown      ? AmountWonAtSDInBB : double.MaxValue,
                                             options.IsWonWithoutSdShown ? AmountWonWithoutSDInBB : double.MaxValue,
                                             options.IsAllinEvShown      ? AllinEVInBB : double.MaxValue );

            if ( options.AmountUnits == AmountUnits.Chip )
                return ComparisonHelper.Min( options.IsNetWonShown       ? AmountWon : double.MaxValue,
                                             options.IsWonAtSdShown      ? AmountWonAtSD : double.MaxValue,
                                             options.IsWonWithoutSdShown ? AmountWonWithoutSD : double.MaxValue,
                                             options.IsAllinEvShown      ? AllinEV : double.MaxValue );


            // As in MaxAmount, the minimum is picked in the main currency and then converted once.
            return ComparisonHelper.Min( options.IsNetWonShown       ? AmountWon : double.MaxValue,
                                         options.IsWonAtSdShown      ? AmountWonAtSD : double.MaxValue,
                                         options.IsWonWithoutSdShown ? AmountWonWithoutSD : double.MaxValue,
                                         options.IsAllinEvShown      ? AllinEV : double.MaxValue )
                     .ConvertCurrencies( ConfigCurrencies.I.MainCurrency, options.AmountUnits.ToCurrencyOrCatch( ) );
        }

        #endregion
    }
}
