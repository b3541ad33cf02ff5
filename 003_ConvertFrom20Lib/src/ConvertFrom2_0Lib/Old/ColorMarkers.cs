using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The 2.0 colour markers (Config\colorMarkers.cg, XML).
    /// </summary>
    [Serializable]
    public class ConfigColorMarkers : IOldConvert<ZenreVex.Config.ConfigColorMarkers>
    {
        public List<ColorMarker> ColorMarkers;

        public ZenreVex.Config.ConfigColorMarkers Convert()
        {
            return new ZenreVex.Config.ConfigColorMarkers
            {
                ColorMarkers = ColorMarkers.Select(new ColorMarkersConverter().ConvertColorMarker).ToList()
            };
        }
    }

    [Serializable]
    public class ColorMarker
    {
        public Guid Id;
        public string Color;
        public string Description;
        public bool IsReg;
    }

    /// <summary>
    /// The marker a 2.0 user gave one player (a .cm file in ColorMarkers, XML).
    /// </summary>
    [Serializable]
    public class PlayerColorMarker
    {
        public NicknameRoom Player;
        public ColorMarker ColorMarker;
    }

    [Serializable]
    public class NicknameRoom
    {
        public string Nickname;
        public Rooms Room;
    }
}
