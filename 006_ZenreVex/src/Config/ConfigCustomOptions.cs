using System;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Config
{
    [Serializable]
    public class ConfigCustomOptions : SingleFileObject<ConfigCustomOptions>
    {
        private static ConfigCustomOptions _i;

        public static ConfigCustomOptions I
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _i ?? (_i = new ConfigCustomOptions().Load()); }
        }

        /// <summary>
        /// Nullable, so an unset value stays null instead of becoming a default date.
        /// </summary>
        private DateTime? _iPokerAmountWonExcludesReturnedBetStartDate;

        public DateTime? IPokerAmountWonExcludesReturnedBetStartDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _iPokerAmountWonExcludesReturnedBetStartDate;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _iPokerAmountWonExcludesReturnedBetStartDate = value;
        }

        /// <summary>
        /// Paired with the start date above. Either one can be null independently of the other.
        /// </summary>
        private DateTime? _iPokerAmountWonExcludesReturnedBetEndDate;

        public DateTime? IPokerAmountWonExcludesReturnedBetEndDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _iPokerAmountWonExcludesReturnedBetEndDate;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _iPokerAmountWonExcludesReturnedBetEndDate = value;
        }
    }
}
