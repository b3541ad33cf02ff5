namespace ZenreVex.Config
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Common;
    using global::Common;
    using ZenreVex.Model;
    using ZenreVex.Poker;
    using ProtoBuf;

    [ProtoContract]
    [Config]
    [ViewModel(typeof(ConfigBetSizingViewModel))]
    public class ConfigBetSizing : SingleFileObject<ConfigBetSizing>, System.IEquatable<ConfigBetSizing>, IHasDefault<ConfigBetSizing>
    {
        [ProtoMember(1)]
        public List<BetSizingOption> BetSizingOptions;
        [ProtoMember(2)]
        public bool DoNotCalculateBetSizingStats;

        private static ConfigBetSizing m_instance;

        /// <summary>
        /// Default() returns a new instance rather than changing the receiver, so Load() is called
        /// on that fresh default object.
        /// </summary>
        public static ConfigBetSizing I { [MethodImpl(MethodImplOptions.NoInlining)] get { return m_instance ?? (m_instance = new ConfigBetSizing().Default().Load()); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(ConfigBetSizing other)
        {
            // SequenceEqual compares the options in order, so two configs that hold the same
            // options in a different order are not equal.
            return BetSizingOptions.SequenceEqual(other.BetSizingOptions, new ZenreVex.Common.EqualityComparer<BetSizingOption>()) &&
                            DoNotCalculateBetSizingStats == other.DoNotCalculateBetSizingStats;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigBetSizing Default()
        {
            // Bet and call/fold ranges are written as pot fractions, following the descriptions,
            // and the raise options set ToPot = false and ToPrevAction = true. So "Min Raise" with
            // Range(1, 2) covers a raise of 1x to 2x the previous action. IdShort runs from 1 to
            // 14 with no repeats. Only "Raise 2-2.5x" sets HandStage (Preflop); every other option
            // keeps the default HandStage. Only the call and fold options set StacksizeToXRange,
            // to Range.ZeroToInf.
            return new ConfigBetSizing()
            {
                BetSizingOptions = new List<BetSizingOption>()
                {
                    new BetSizingOption() { Description = "Overbet", ActionType = ActionTypes.Bet, AmountRange = new Range(1.001, double.PositiveInfinity), IdShort = 1},
                    new BetSizingOption() { Description = "0.8-1 pot", ActionType = ActionTypes.Bet, AmountRange = new Range(0.8, 1), IdShort = 2},
                    new BetSizingOption() { Description = "0.6-0.8 pot", ActionType = ActionTypes.Bet, AmountRange = new Range(0.6, 0.799), IdShort = 3},
                    new BetSizingOption() { Description = "0.4-0.6 pot", ActionType = ActionTypes.Bet, AmountRange = new Range(0.4, 0.599), IdShort = 4},
                    new BetSizingOption() { Description = "0.25-0.4 pot", ActionType = ActionTypes.Bet, AmountRange = new Range(0.261, 0.399), IdShort = 5},
                    new BetSizingOption() { Description = "≤0.25 pot", ActionType = ActionTypes.Bet, AmountRange = new Range(0, 0.26), IdShort = 6},

                    new BetSizingOption() { Description = "Min Raise", ActionType = ActionTypes.Raise, AmountRange = new Range(1, 2), ToPot = false, ToPrevAction = true, IdShort = 7, NotAllin = true},

					new BetSizingOption() { Description = "Call vs overbet", ActionType = ActionTypes.Call, AmountRange = new Range(1.001, double.PositiveInfinity), IdShort = 8, StacksizeToXRange = Range.ZeroToInf},
                    new BetSizingOption() { Description = "Call vs bet 0.75-1 pot", ActionType = ActionTypes.Call, AmountRange = new Range(0.75, 1), IdShort = 9, StacksizeToXRange = Range.ZeroToInf},
                    new BetSizingOption() { Description = "Call vs bet ≤0.6 pot", ActionType = ActionTypes.Call, AmountRange = new Range(0, 0.6), IdShort = 10, StacksizeToXRange = Range.ZeroToInf},

                    new BetSizingOption() { Description = "Fold vs overbet", ActionType = ActionTypes.Fold, AmountRange = new Range(1.001, double.PositiveInfinity), IdShort = 11, StacksizeToXRange = Range.ZeroToInf},
                    new BetSizingOption() { Description = "Fold vs bet 0.75-1 pot", ActionType = ActionTypes.Fold, AmountRange = new Range(0.75, 1), IdShort = 12, StacksizeToXRange = Range.ZeroToInf},
                    new BetSizingOption() { Description = "Fold vs bet ≤0.6 pot", ActionType = ActionTypes.Fold, AmountRange = new Range(0, 0.6), IdShort = 13, StacksizeToXRange = Range.ZeroToInf},
					
					new BetSizingOption() { Description = "Raise 2-2.5x", HandStage = HandStage.Preflop, ActionType = ActionTypes.Raise, AmountRange = new Range(2, 2.5), IdShort = 14, ToPot = false, ToPrevAction = true, NotAllin = true},
                }
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<BetSizingOption> GetOptions(ActionTypes actionType, HandStage handStage)
        {
            // HandStage must match exactly, so options created without a HandStage are returned
            // only for the default stage. Where is deferred, so the filter runs on each
            // enumeration against the list as it is at that time.
            return BetSizingOptions.Where(x => x.ActionType == actionType && x.HandStage == handStage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<BetSizingOption> GetOptions(HandStage handStage)
        {
            return BetSizingOptions.Where(x => x.HandStage == handStage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<BetSizingOption> GetAnalogueOptions(ActionTypes actionType, HandStage handStage)
		{
            // The results are concatenated in the order GetAnalogActionTypes returns the types,
            // and each type's options keep their order in the list.
            return actionType.GetAnalogActionTypes().SelectMany(x => GetOptions(x, handStage));
		}
	}
}
