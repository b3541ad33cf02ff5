using System;
using System.Collections.Generic;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The 2.0 board groups per street (Config\boardGroups.cg, XML).
    /// </summary>
    [Serializable]
    public class ConfigBoardGroups : IOldConvert<ZenreVex.Config.ConfigBoardGroups>
    {
        public List<int> FlopGroups;
        public List<int> TurnGroups;
        public List<int> RiverGroups;

        public ZenreVex.Config.ConfigBoardGroups Convert()
        {
            return new ZenreVex.Config.ConfigBoardGroups
            {
                FlopGroups = FlopGroups,
                TurnGroups = TurnGroups,
                RiverGroups = RiverGroups
            };
        }
    }
}
