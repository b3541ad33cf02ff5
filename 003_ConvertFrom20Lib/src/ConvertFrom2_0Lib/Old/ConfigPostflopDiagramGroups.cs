using System;
using System.Collections.Generic;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The 2.0 postflop diagram groups per street (Config\postflopGroups.cg, XML). 2.0 knew
    /// Hold'em only, so they become the Hold'em groups.
    /// </summary>
    [Serializable]
    public class ConfigPostflopDiagramGroups : IOldConvert<ZenreVex.Config.ConfigPostflopDiagram>
    {
        public List<int> FlopGroups;
        public List<int> TurnGroups;
        public List<int> RiverGroups;

        public ZenreVex.Config.ConfigPostflopDiagram Convert()
        {
            return new ZenreVex.Config.ConfigPostflopDiagram
            {
                FlopGroupsHoldem = FlopGroups,
                TurnGroupsHoldem = TurnGroups,
                RiverGroupsHoldem = RiverGroups
            };
        }
    }
}
