/*
 * Rounds and formats double values as text, writing numbers with the invariant culture so the
 * output does not follow the user's regional settings.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
    public static class DoubleExtensions
    {
        [MethodImpl( MethodImplOptions.NoInlining )]
        public static double RoundAmountInBb( this double value )
        {
            // Amounts up to and including 10 pass a precision of 1 to the shared Common Rounded
            // helper, and larger amounts pass 0.
            return value <= 10 ? global::Common.DoubleExtensions.Rounded( value, 1 ) : global::Common.DoubleExtensions.Rounded( value, 0 );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public static double RoundDeviation( this double value )
        {
            return Math.Round( value, 8 );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public static string ToStringOrInfinityChar( this double value, int? round = 2 )
        {
            // Infinities print as the infinity sign, which keeps a finite-looking number out of
            // the text.
            if( double.IsPositiveInfinity( value ) )
                return "∞";
            if( double.IsNegativeInfinity( value ) )
                return "-∞";

            // A null round prints the full value. Otherwise round must lie in 0 to 15, the range
            // Math.Round accepts.
            if( round == null )
                return value.ToString( CultureInfo.InvariantCulture );

            return Math.Round( value, round.Value ).ToString( CultureInfo.InvariantCulture );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public static string ToStringWithComma( this double value )
        {
            string result;
            // Whole millions print compactly: 3,000,000 becomes "3.00", which trims to "3M". A
            // value such as 2,500,000 falls through to the general path.
            if( value >= 1000000 && (int)value % 1000000 == 0)
            {
                int tmp = (int)value / 1000000;
                result = tmp.ToString( "N2", CultureInfo.InvariantCulture );
                if( result.EndsWith( ".00" ) || result.EndsWith( ",00" ) )
                    result = result.Substring( 0, result.Length - 3 );
                return result + "M";
            }

            // Other values get thousands separators and two decimals, and a zero fraction is
            // removed. For example, 1234.5 gives "1,234.50" and 1234 gives "1,234".
            result = value.ToString( "N2", CultureInfo.InvariantCulture ).RemoveSpaces();
            if( result.EndsWith( ".00" ) || result.EndsWith( ",00" ) )
                return result.Substring( 0, result.Length - 3 );
            return result;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public static string ToInvariantString( this double value )
        {
            return value.ToString( CultureInfo.InvariantCulture );
        }
    }
}
