using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Counts, per player, the hands with shown cards that the user has not looked at yet (notes
    /// icon).
    /// </summary>
    public interface IUncheckedHandsService
    {
        int GetUncheckedHandsCount(PlayerAliasKey playerAliasKey);

        void SetAllHandsChecked(PlayerAliasKey player);
    }
}
