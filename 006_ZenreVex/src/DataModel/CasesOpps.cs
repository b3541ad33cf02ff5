using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// How often something was done (cases) out of how often it could be done (opportunities).
    /// </summary>
    [ProtoContract]
    public class CasesOpps
    {
        [ProtoMember(1)]
        public int Cases;

        [ProtoMember(2)]
        public int Opps;
    }
}
