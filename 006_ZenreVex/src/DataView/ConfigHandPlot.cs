/*
 * Holds the hand-plot display settings as a protobuf contract and exposes one shared instance,
 * which is created and loaded on first access. The font-size getters derive from one stored size.
 * ToHandPlotOptions copies four of the flags into the options object the plot uses.
 */
using Common;
using ProtoBuf;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public class ConfigHandPlot : SingleFileObject<ConfigHandPlot>
    {
        private static ConfigHandPlot _instance;

        public static ConfigHandPlot I => _instance ?? (_instance = new ConfigHandPlot().Load());

        [ProtoMember(1, IsRequired = true)]
        public bool ShowStats { get; set; }
        
        [ProtoMember(2)]
        public bool HideNicknames { get; set; }
        
        [ProtoMember(3)]
        public int FontSize { get; set; }
        
        [ProtoMember(4)]
        public bool ShowActionInBb { get; set; }
        
        [ProtoMember(5, IsRequired = true)]
        public bool ShowBetSizing { get; set; }

        [ProtoMember(6)]
        public bool HidePokerRoom { get; set; }

        public int GeneralFontSize => FontSize;

        /// <summary>
        /// With a FontSize of 12, this gives 10 and the big size below gives 14. Nothing bounds the
        /// result, so a FontSize of 0 gives -2.
        /// </summary>
        public int SmallFontSize => FontSize - 2;

        public int BigFontSize => FontSize + 2;

        public HandPlotOptions ToHandPlotOptions()
        {
            // HidePokerRoom and FontSize are not carried over, and ShowActionInBb becomes
            // AmountsInBigBlinds.
            return new HandPlotOptions()
            {
                AmountsInBigBlinds = ShowActionInBb,
                ShowStats = ShowStats,
                ShowBetSizings = ShowBetSizing,
                HideNicknames = HideNicknames
            };
        }
    }
}
