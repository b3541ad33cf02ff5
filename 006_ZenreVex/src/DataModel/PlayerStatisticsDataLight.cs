/*
 * Holds a player's nickname, room and number of hands played. Its character string is just the
 * nickname.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    ///     Стат бд игрока
    /// </summary>
    public class PlayerStatisticsDataLight : IGetCharacterticString
    {
        /// <summary>
        ///     Ник
        /// </summary>
        public string Nickname { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        ///     Рум
        /// </summary>
        public Rooms Room { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        ///     Количество рук, сыгранных игроком
        /// </summary>
        public int Hands { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }


        /// <summary>
        /// The argument is ignored, so every call returns the current Nickname, which may be null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCharString(object obj)
        {
            return Nickname;
        }
    }
}
