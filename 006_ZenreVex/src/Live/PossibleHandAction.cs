using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    /// <summary>
    /// One action a player may take next, with the bet sizes allowed for it.
    /// </summary>
    public class PossibleHandAction
    {
        public PlayerInfo PlayerInfo;

        public Range AmountToRange; // Окончательный диапазон возможных размеров рейза
        public Range AmountOnRange; // Окончательный диапазон возможных размеров всех остальных ставок кроме рейза

        public ActionTypes Type;

        public override string ToString()
        {
            // Raises show the raise-to range and every other type shows AmountOnRange, matching
            // which range applies to each type.
            return string.Format("{0} {1} {2}", PlayerInfo, Type, Type == ActionTypes.Raise ? AmountToRange : this.AmountOnRange);
        }
    }
}
