/*
 * Reads a dictionary of hand-option parameters and turns it into typed fields for hand filtering,
 * using the shared GetBool and GetRange readers. The caller constructs it with the dictionary and
 * then calls Build once, which fills every field and returns the helper itself. Flags and most
 * ranges stay null when their keys are absent. The two hidden ranges are never null, and the
 * player's position is cast from the stored double into the Positions enum.
 */
#region

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Poker;
using Common;

#endregion

namespace ZenreVex.Model
{
    public class HandOptionsParametersOverlayHelper : EnumParametersHelper<HandOptionParameters>
    {
        #region Fields

        public Range BigBlindRange;
        public bool? HeroOnBB;
        public bool? HeroOnSB;
        public bool? HeroOnSbOrBB;
        public Range ChipsumRange;
        public Range PlayersInHandRange;
        public bool? IsZoom;
        public Range AnteRange;
        public bool? IsFishOnBB;
        public bool? IsFishOnSB;
        public bool? IsFishOnSBorBB;
        public bool? IsRegsOnBlinds;
        public bool? IsSomebodyPostedBlindsOutOfQueue;
        public bool? IsHeroOnStraddle;
        public bool? HasStraddle;
        public bool? HasNoStraddle;
        public bool? IsFishOnStraddle;
        public bool? IsRegOnStraddle;
        public bool? IsOmaha;
        public bool? IsHoldem;
        /// <summary>
        /// Never null after Build: the lower bound is fixed at 0, and only the Right key is read.
        /// </summary>
        public Range BBHiddenRange;
        public Range BuyInHiddenRange;
        /// <summary>
        /// Null when the PlayersPosition key is absent; otherwise the stored number is cast to
        /// Positions.
        /// </summary>
        public Positions? PlayersPosition;

        #endregion

        #region ctor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandOptionsParametersOverlayHelper(Dictionary<HandOptionParameters, double> pars)
            : base(pars)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Assigns every field again on each call, so it reflects the dictionary as it is at that
        /// moment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandOptionsParametersOverlayHelper Build()
        {
            BigBlindRange = GetRange(HandOptionParameters.BBLeft, HandOptionParameters.BBRight);
            // The keys HeroOnBb and HeroOnSB differ in case from the fields they fill, and the
            // HeroOnSBOrBB key likewise differs from HeroOnSbOrBB; each field reads the key listed
            // beside it.
            HeroOnBB = GetBool(HandOptionParameters.HeroOnBb);
            HeroOnSB = GetBool(HandOptionParameters.HeroOnSB);
            HeroOnSbOrBB = GetBool(HandOptionParameters.HeroOnSBOrBB);
            ChipsumRange = GetRange(HandOptionParameters.ChipsumLeft, HandOptionParameters.ChipsumRight);
            PlayersInHandRange = GetRange(HandOptionParameters.PlayersInHandLeft, HandOptionParameters.PlayersInHandRight);
            IsZoom = GetBool(HandOptionParameters.IsZoom);

            IsOmaha = GetBool(HandOptionParameters.IsOmaha);
            IsHoldem = GetBool(HandOptionParameters.IsHoldem);

            AnteRange = GetRange(HandOptionParameters.AnteLeft, HandOptionParameters.AnteRight);

            // The fish and reg keys have no "Is" prefix, although the fields they fill do.
            IsFishOnBB = GetBool(HandOptionParameters.FishOnBB);
            IsFishOnSB = GetBool(HandOptionParameters.FishOnSB);
            IsFishOnSBorBB = GetBool(HandOptionParameters.FishOnSBorBB);

            IsRegsOnBlinds = GetBool(HandOptionParameters.RegsOnBlinds);
            IsSomebodyPostedBlindsOutOfQueue = GetBool(HandOptionParameters.SomebodyPostedBlindsOutOfQueue);
            HasStraddle = GetBool(HandOptionParameters.HasStraddle);
            HasNoStraddle = GetBool(HandOptionParameters.HasNoStraddle);

            IsFishOnStraddle = GetBool(HandOptionParameters.IsFishOnStraddle);
            IsRegOnStraddle = GetBool(HandOptionParameters.IsRegOnStraddle);
            IsHeroOnStraddle = GetBool(HandOptionParameters.HeroOnStraddle);

            // Worked case: BBHiddenRight = 50 gives [0, 50], and with no such key the range is [0,
            // +infinity]. Any BBHiddenLeft key is ignored.
            BBHiddenRange = new Range(0, GetDouble(HandOptionParameters.BBHiddenRight) ?? double.PositiveInfinity);
            BuyInHiddenRange = new Range(0, GetDouble(HandOptionParameters.BuyInHiddenRight) ?? double.PositiveInfinity);

            // The value comes from the property below each time Build runs, rather than being
            // cached.
            PlayersPosition = _playersPosition;

            return this;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The double is truncated to int before the enum cast, so 3.9 becomes 3. The cast accepts
        /// any int, whether or not Positions defines a member for it.
        /// </summary>
        public Positions? _playersPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (Pars.TryGetValue(HandOptionParameters.PlayersPosition, out double val))
                {
                    return (Positions)(int)val;
                }

                return null;
            }
        }

        #endregion
    }
}
