using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Cases and opportunities of one bet sizing (Id is its short id), with the profit of its
    /// cases and the hero's next actions after it.
    /// </summary>
    [ProtoContract]
    public class CasesOppsNextData : ICloneable<CasesOppsNextData>
    {
        [ProtoMember(1)]
        public byte Id;

        [ProtoMember(2)]
        public CasesOpps CaseOpps = new CasesOpps();

        [ProtoMember(3)]
        public double ActionProfit;

        [ProtoMember(4)]
        public NextHerosActionsStatData NextHerosAction;

        public NextHerosActionsStatData GetOrCreateNextAction()
        {
            return NextHerosAction ?? (NextHerosAction = new NextHerosActionsStatData());
        }

        public CasesOppsNextData AddData(CasesOppsNextData data)
        {
            CaseOpps.Cases += data.CaseOpps.Cases;
            CaseOpps.Opps += data.CaseOpps.Opps;
            ActionProfit += data.ActionProfit;
            if (data.NextHerosAction != null)
                GetOrCreateNextAction().AddData(data.NextHerosAction);
            return this;
        }

        public CasesOppsNextData Clone()
        {
            return new CasesOppsNextData { Id = Id }.AddData(this);
        }
    }
}
