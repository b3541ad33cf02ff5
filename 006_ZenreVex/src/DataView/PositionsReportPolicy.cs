/*
 * Maps a seat position to a coarser report group, merging early and middle seats by bit masks.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PositionsReportPolicy : IReportGroupPolicy
    {
        private const int UtgGroupMask = 896;
        private const int MpGroupMask = 112;

        public object GetGroup(ReportHandData data)
        {
            // At six or fewer starting players, MP1 counts as UTG and MP2 as MP before the masks
            // are tried.
            if(data.InitialPlayersCount <= 6)
            {
                if (data.Position == Positions.MP1)
                {
                    return Positions.UTG;
                }
                else if (data.Position == Positions.MP2)
                {
                    return Positions.MP;
                }
            }

            // Mask 896 covers bits 7 to 9 and is tested before 112 (bits 4 to 6); positions
            // matching neither come back unchanged.
            if (((int)data.Position & UtgGroupMask) > 0)
            {
                return Positions.UTG;
            }

            if (((int)data.Position & MpGroupMask) > 0)
            {
                return Positions.MP;
            }

            return data.Position;
        }
    }
}
