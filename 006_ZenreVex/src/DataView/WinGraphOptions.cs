using System;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Which lines a win graph draws and in which units; saved in ConfigWinGraphOptions.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class WinGraphOptions
    {
        [ProtoMember(1)]
        public bool IsNetWonShown;

        [ProtoMember(2)]
        public bool IsWonWithoutSdShown;

        [ProtoMember(3)]
        public bool IsWonAtSdShown;

        [ProtoMember(4)]
        public bool IsAllinEvShown;

        [ProtoMember(5)]
        public AmountUnits AmountUnits;

        public bool IsAnyGraphShown()
        {
            return IsNetWonShown || IsWonWithoutSdShown || IsWonAtSdShown || IsAllinEvShown;
        }
    }
}
