/*
 * Turns a dictionary of numeric action parameters into typed fields that callers can test
 * directly. It is constructed with the dictionary, and Build must run before the fields are read,
 * because until then every Range and bool? is null and ContainsRegFishPars is false. Flags go
 * through GetBool, which gives null when the key is absent, true when the value is within 1e-06 of
 * 1, and false otherwise. Paired Left/Right keys go through GetRange, which gives null when both
 * are missing. Build returns the same helper, so construction and Build fit in one expression.
 */
#region

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Common;

#endregion

namespace ZenreVex.Model
{
    public class ActionParametersHelper : EnumParametersHelper<ActionParameters>
    {
        #region Fields

        /// <summary>
        /// Range fields filled by GetRange are null when neither bound key is present; otherwise a
        /// missing left bound becomes 0 and a missing right bound becomes positive infinity.
        /// </summary>
        public Range AmountInBBRange;
        public Range AmountToPotRange;
        public Range AmountInMRange;
        public Range AmountToPrevActionRange;
        public Range AmountToInitialPotRange;
        /// <summary>
        /// Each bool? keeps null for an absent key, so callers can tell "not given" apart from
        /// false.
        /// </summary>
        public bool? IsFirstNonFoldActionOnStreet;
        public bool? IsLastNonFoldActionOnStreet;
        public bool? IsInPositionToEveryone;
        public bool? IsFirstPlayersActionOnStreet;
        public bool? IsLastPlayersActionOnStreet;
        public bool? IsHeroByNickname;
        public Range PotBeforeActionRange;
        /// <summary>
        /// OnlyAllin and ExcludeAllin come from separate keys and are read independently; nothing
        /// here stops both from being true at once.
        /// </summary>
        public bool? OnlyAllin;
        public bool? ExcludeAllin;
        public bool? IsReg;
        public bool? IsFish;
        public bool? IsFishOrAtLeast2RegsLeft;
        public Range StacksizeToInitPotRange;
        public bool? IsRaisePossible;
        public Range StacksizeInBBRange;
        public Range StacksizeInMRange;
        public Range EffStacksizeInBBRange;
        public Range EffStacksizeInMRange;
        public Range EffStacksizeToInitPotRange;
        public Range EffStacksizeToPrevActionRange;
        public Range EffStacksizeToPotRange;
        public Range EffStacksizeAmongVpipedInBBRange;
        public Range EffStacksizeAmongVpipedInMRange;
        public Range PossibleCallRangeInBBRange;
        public Range PossibleRaiseRangeInBBRange;
        /// <summary>
        /// The PossibleBetAmount ranges work differently from the other ranges: Build never leaves
        /// them null, takes only the Left key (or 0 when it is missing) and always sets the upper
        /// bound to positive infinity.
        /// </summary>
        public Range PossibleBetAmountInBBRange;
        public Range PossibleCallRangeInMRange;
        public Range PossibleRaiseRangeInMRange;
        public Range PossibleBetAmountInMRange;
        public Range PossibleCallRangeToPotRange;
        public Range PossibleRaiseRangeToPotRange;
        public Range PossibleBetAmountToPotRange;
        public Range PossibleCallRangeToInitialPotRange;
        public Range RangePossibleRaiseRangeToInitialPot;
        public Range PossibleBetAmountToInitialPotRange;
        public Range PossibleCallRangeToPrevActionRange;
        public Range PossibleRaiseRangeToPrevActionRange;
        public Range PossibleBetAmountToPrevActionRange;
        public Range BetSizeToEffStackRange;
        public Range PossibleCallRangeToEffStacksizeRange;
        public Range PossibleRaiseRangeToEffStacksizeRange;
        public bool? IsHeroLeftInHand;
        public bool? IsNotHeroByNickname;
        public bool? IsCallAllinPossible;
        public bool? IsCallNotAllinPossible;
        public bool? IsRaiseNotAllinPossible;
        public bool? IsOutOfPositionToEveryone;
        public bool? IsFirstRaiseOnStreet;
        public bool? IsInPositionPostflopToAllVpiped;
        public bool? IsOutOfPositionPostflopToAllVpiped;
        /// <summary>
        /// Holds player counts as doubles, because every value in the dictionary is a double.
        /// </summary>
        public Range PlayersLeftInHandRange;
        public bool? IsFirstRaiseOnStreetPossible;
        /// <summary>
        /// A plain bool rather than bool?, because it records whether a key is present, not what
        /// value the key has.
        /// </summary>
        public bool ContainsRegFishPars;
        public bool? PostedStraddle;
        public bool? NotPostedStraddle;
        public bool? IsLimp;
        public bool? IsNotLimp;
        public bool? HadLimpOpp;

        #endregion

        #region ctor

        /// <summary>
        /// Keeps the dictionary reference and reads nothing; all parsing happens in Build.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionParametersHelper(Dictionary<ActionParameters, double> pars)
            : base(pars)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Every field is assigned on each call, so running Build again after the dictionary
        /// changes refreshes them all, and a field whose key was removed goes back to null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionParametersHelper Build()
        {
            IsFirstNonFoldActionOnStreet = GetBool(ActionParameters.IsFirstNonFoldActionOnStreet);
            IsLastNonFoldActionOnStreet = GetBool(ActionParameters.IsLastNonFoldActionOnStreet);

            IsInPositionToEveryone = GetBool(ActionParameters.IsInPositionToEveryone);
            IsFirstPlayersActionOnStreet = GetBool(ActionParameters.IsFirstPlayersActionOnStreet);
            IsLastPlayersActionOnStreet = GetBool(ActionParameters.IsLastPlayersActionOnStreet);
            // IsHeroByNickname and IsNotHeroByNickname are separate keys, so both can be null, or
            // both can be set, when both keys are present.
            IsHeroByNickname = GetBool(ActionParameters.IsHeroByNickname);
            OnlyAllin = GetBool(ActionParameters.OnlyAllin);
            ExcludeAllin = GetBool(ActionParameters.ExcludeAllin);
            IsReg = GetBool(ActionParameters.IsReg);
            IsFish = GetBool(ActionParameters.IsFish);
            IsFishOrAtLeast2RegsLeft = GetBool(ActionParameters.IsFishOrAtLeast2RegsLeft);
            IsRaisePossible = GetBool(ActionParameters.IsRaisePossible);
            IsHeroLeftInHand = GetBool(ActionParameters.IsHeroLeftInHand);
            IsNotHeroByNickname = GetBool(ActionParameters.IsNotHeroByNickname);

            IsCallAllinPossible = GetBool(ActionParameters.IsCallAllinPossible);
            IsCallNotAllinPossible = GetBool(ActionParameters.IsCallNotAllinPossible);
            IsRaiseNotAllinPossible = GetBool(ActionParameters.IsRaiseNotAllinPossible);
            IsOutOfPositionToEveryone = GetBool(ActionParameters.IsOutOfPositionToEveryone);
            IsFirstRaiseOnStreet = GetBool(ActionParameters.IsFirstRaiseOnStreet);
            IsInPositionPostflopToAllVpiped = GetBool(ActionParameters.IsInPositionPostflopToAllVpiped);
            IsOutOfPositionPostflopToAllVpiped = GetBool(ActionParameters.IsOutOfPositionPostflopToAllVpiped);
            IsFirstRaiseOnStreetPossible = GetBool(ActionParameters.IsFirstRaiseOnStreetPossible);

            PostedStraddle = GetBool(ActionParameters.PostedStraddle);
            NotPostedStraddle = GetBool(ActionParameters.NotPostedStraddle);
            IsLimp = GetBool(ActionParameters.IsLimp);
            IsNotLimp = GetBool(ActionParameters.IsNotLimp);
            HadLimpOpp = GetBool(ActionParameters.HadLimpOpp);

            // Tests presence only. For example, IsReg = 0 gives IsReg false but still sets
            // ContainsRegFishPars to true, while a dictionary with none of the three keys gives
            // false.
            ContainsRegFishPars = Pars.ContainsKey(ActionParameters.IsReg)
              || Pars.ContainsKey(ActionParameters.IsFish)
              || Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);

            // Worked case: AmountInBBLeft = 2.5 with no Right key gives [2.5, +infinity];
            // AmountInBBRight = 10 alone gives [0, 10]; neither key gives null.
            AmountInBBRange = GetRange(ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            AmountToPotRange = GetRange(ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            AmountToInitialPotRange = GetRange(ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            AmountInMRange = GetRange(ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);

            AmountToPrevActionRange = GetRange(ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);

            PotBeforeActionRange = GetRange(ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);
            StacksizeToInitPotRange = GetRange(ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);

            StacksizeInBBRange = GetRange(ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            StacksizeInMRange = GetRange(ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            EffStacksizeInBBRange = GetRange(ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            EffStacksizeInMRange = GetRange(ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);

            EffStacksizeToInitPotRange = GetRange(ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);
            EffStacksizeToPrevActionRange = GetRange(ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            EffStacksizeToPotRange = GetRange(ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);

            EffStacksizeAmongVpipedInBBRange = GetRange(ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            EffStacksizeAmongVpipedInMRange = GetRange(ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);

            PossibleCallRangeInBBRange = GetRange(ActionParameters.PossibleCallRangeInBBLeft, ActionParameters.PossibleCallRangeInBBRight);
            PossibleRaiseRangeInBBRange = GetRange(ActionParameters.PossibleRaiseRangeInBBLeft, ActionParameters.PossibleRaiseRangeInBBRight);
            // Unlike the neighbouring GetRange calls, this builds the range directly. With no
            // PossibleBetAmountInBBLeft key it becomes [0, +infinity], and with Left = 3 it
            // becomes [3, +infinity]. There is no Right key for bet amounts.
            PossibleBetAmountInBBRange = new Range(GetDouble(ActionParameters.PossibleBetAmountInBBLeft) ?? 0, double.PositiveInfinity);

            PossibleCallRangeInMRange = GetRange(ActionParameters.PossibleCallRangeInMLeft, ActionParameters.PossibleCallRangeInMRight);
            PossibleRaiseRangeInMRange = GetRange(ActionParameters.PossibleRaiseRangeInMLeft, ActionParameters.PossibleRaiseRangeInMRight);
            PossibleBetAmountInMRange = new Range(GetDouble(ActionParameters.PossibleBetAmountInMLeft) ?? 0, double.PositiveInfinity);

            PossibleCallRangeToPotRange = GetRange(ActionParameters.PossibleCallRangeToPotLeft, ActionParameters.PossibleCallRangeToPotRight);
            PossibleRaiseRangeToPotRange = GetRange(ActionParameters.PossibleRaiseRangeToPotLeft, ActionParameters.PossibleRaiseRangeToPotRight);
            PossibleBetAmountToPotRange = new Range(GetDouble(ActionParameters.PossibleBetAmountToPotLeft) ?? 0, double.PositiveInfinity);

            PossibleCallRangeToInitialPotRange = GetRange(ActionParameters.PossibleCallRangeToInitialPotLeft, ActionParameters.PossibleCallRangeToInitialPotRight);
            // This field is named differently from the other PossibleRaise ranges but is filled
            // the same way through GetRange.
            RangePossibleRaiseRangeToInitialPot = GetRange(ActionParameters.PossibleRaiseRangeToInitialPotLeft, ActionParameters.PossibleRaiseRangeToInitialPotRight);

            PossibleBetAmountToInitialPotRange = new Range(GetDouble(ActionParameters.PossibleBetAmountToInitialPotLeft) ?? 0, double.PositiveInfinity);

            PossibleCallRangeToPrevActionRange = GetRange(ActionParameters.PossibleCallRangeToPrevActionLeft, ActionParameters.PossibleCallRangeToPrevActionRight);
            PossibleRaiseRangeToPrevActionRange = GetRange(ActionParameters.PossibleRaiseRangeToPrevActionLeft, ActionParameters.PossibleRaiseRangeToPrevActionRight);
            PossibleBetAmountToPrevActionRange = new Range(GetDouble(ActionParameters.PossibleBetAmountToPrevActionLeft) ?? 0, double.PositiveInfinity);

            BetSizeToEffStackRange = GetRange(ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight);

            PossibleCallRangeToEffStacksizeRange = GetRange(ActionParameters.PossibleCallRangeToEffStacksizeLeft, ActionParameters.PossibleCallRangeToEffStacksizeRight);
            PossibleRaiseRangeToEffStacksizeRange = GetRange(ActionParameters.PossibleRaiseRangeToEffStacksizeLeft, ActionParameters.PossibleRaiseRangeToEffStacksizeRight);

            PlayersLeftInHandRange = GetRange(ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight);

            // Returning this lets the caller chain Build straight after the constructor.
            return this;
        }

        #endregion
    }
}
