using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The colour markers the user can put on players; at least one marks regulars and one the
    /// other players (fish).
    /// </summary>
    [ProtoContract]
    public class ConfigColorMarkers : SingleFileObject<ConfigColorMarkers>, IHasDefault<ConfigColorMarkers>
    {
        private static ConfigColorMarkers instance;
        public static ConfigColorMarkers I
        {
            // Loaded once; without a file the defaults are kept.
            get { return instance ?? (instance = new ConfigColorMarkers().Default().Load()); }
        }

        [ProtoMember(1)]
        public List<ColorMarker> ColorMarkers;

        public ConfigColorMarkers Default()
        {
            return new ConfigColorMarkers
            {
                ColorMarkers = new List<ColorMarker>
                {
                    new ColorMarker { Id = new Guid("8a7c1d52-3f43-4c53-9a0b-6f1d2e5b7a01"), Color = "#FFE53935", Description = "Reg", IsReg = true },
                    new ColorMarker { Id = new Guid("8a7c1d52-3f43-4c53-9a0b-6f1d2e5b7a02"), Color = "#FF43A047", Description = "Fish", IsReg = false }
                }
            };
        }
    }
}
