using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Fonts and spacing of the auto descriptions of filters and display conditions.
    /// </summary>
    [ProtoContract]
    public class ConfigFilterDescription : SingleFileObject<ConfigFilterDescription>
    {
        private static ConfigFilterDescription instance;
        public static ConfigFilterDescription I
        {
            get { return instance ?? (instance = new ConfigFilterDescription().Load()); }
        }

        [ProtoMember(1)]
        public FontOptions FilterNameFont = new FontOptions { FontSize = 16, Foreground = "White", IsBold = true };

        [ProtoMember(2)]
        public FontOptions Header1 = new FontOptions { FontSize = 14, Foreground = "White", IsBold = true };

        [ProtoMember(3)]
        public FontOptions TitleFont = new FontOptions { FontSize = 13, Foreground = "LightGray", IsBold = true };

        [ProtoMember(4)]
        public FontOptions StreetFont = new FontOptions { FontSize = 13, Foreground = "Orange", IsBold = true };

        [ProtoMember(5)]
        public FontOptions PlayersActionFont = new FontOptions { FontSize = 13, Foreground = "LightGreen", IsBold = true };

        [ProtoMember(6)]
        public FontOptions VillainsActionFont = new FontOptions { FontSize = 13, Foreground = "LightCoral", IsBold = true };

        [ProtoMember(7)]
        public FontOptions DetailsFont = new FontOptions { FontSize = 12, Foreground = "LightGray" };

        [ProtoMember(8)]
        public FontOptions FootnoteFont = new FontOptions { FontSize = 11, Foreground = "Gray" };

        [ProtoMember(9)]
        public FontOptions DisplayOptionsFont = new FontOptions { FontSize = 12, Foreground = "LightGray" };

        /// <summary>
        /// Put before each detail line.
        /// </summary>
        [ProtoMember(10)]
        public string Indent = "    ";

        /// <summary>
        /// Space between the blocks of a description.
        /// </summary>
        [ProtoMember(11)]
        public double LineGap = 4;

        [ProtoMember(12)]
        public double LineHeight = 18;
    }
}
