/*
 * Counts how often the hero and the villains took each next action. The counts are kept as Cases
 * and Opps per entry, and each entry is keyed by a one-byte mask. Increment creates an entry on
 * first use. AddData merges another set in by mask, and Clone copies by merging into an empty set.
 * The StatValue properties read an entry through Get and turn its counts into a StatValue, with a
 * missing entry reading as zero.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Next actions of the hero and of the villains after a hit case: one NextActionStatData per
    /// action type and side, its Mask holding the action type in the low three bits and 8 for
    /// the hero.
    /// </summary>
    [ProtoContract]
    public class NextActionStatDataSet : ICloneable<NextActionStatDataSet>
    {
        /// <summary>
        /// Serialized as protobuf member 1. Increment and AddData add an entry only for a mask not
        /// yet present.
        /// </summary>
        [ProtoMember(1)]
        public List<NextActionStatData> Datas = new List<NextActionStatData>();

        /// <summary>
        /// ORs the hero flag 8 into the action-type value. For example, an action type with value 3
        /// gives mask 11 for the hero and 3 for a villain.
        /// </summary>
        private static byte GetMask(bool isHero, ActionTypes actionType)
        {
            return (byte)((isHero ? 8 : 0) | (int)actionType);
        }

        /// <summary>
        /// Returns the entry with the matching mask, or null if no entry has been created for it
        /// yet.
        /// </summary>
        private NextActionStatData Get(bool isHero, ActionTypes actionType)
        {
            var mask = GetMask(isHero, actionType);
            return Datas.FirstOrDefault(x => x.Mask == mask);
        }

        /// <summary>
        /// Creates the entry the first time its mask is seen. The hitCase and hitOpp flags then go
        /// to the entry's own Increment.
        /// </summary>
        public void Increment(bool isHero, ActionTypes actionType, bool hitCase, bool hitOpp)
        {
            var data = Get(isHero, actionType);
            if (data == null)
            {
                data = new NextActionStatData { Mask = GetMask(isHero, actionType) };
                Datas.Add(data);
            }

            data.Increment(hitCase, hitOpp);
        }

        /// <summary>
        /// For each entry in the other set, adds its Cases and Opps to the entry with the same mask
        /// here, or appends a new entry with copies of its values. Returns this, so calls can be
        /// chained.
        /// </summary>
        public NextActionStatDataSet AddData(NextActionStatDataSet data)
        {
            foreach (var other in data.Datas)
            {
                var own = Datas.FirstOrDefault(x => x.Mask == other.Mask);
                if (own == null)
                    Datas.Add(new NextActionStatData { Mask = other.Mask, Cases = other.Cases, Opps = other.Opps });
                else
                {
                    own.Cases += other.Cases;
                    own.Opps += other.Opps;
                }
            }

            return this;
        }

        public NextActionStatDataSet Clone()
        {
            // Merging into an empty set yields new entry objects with the same Mask, Cases and
            // Opps, so changing the clone leaves this set unchanged.
            return new NextActionStatDataSet().AddData(this);
        }

        private StatValue GetValue(bool isHero, ActionTypes actionType)
        {
            var data = Get(isHero, actionType);
            // A missing entry is passed to GetStatValue as 0 cases out of 0 opportunities.
            return StatValueHelper.GetStatValue(data?.Cases ?? 0, data?.Opps ?? 0);
        }

        /// <summary>
        /// True if at least one hero entry has a positive Opps.
        /// </summary>
        public bool HasOppsOnHerosAction()
        {
            return Datas.Any(x => x.IsHerosNextAction && x.Opps > 0);
        }

        public bool HasOppsOnVillsAction()
        {
            return Datas.Any(x => !x.IsHerosNextAction && x.Opps > 0);
        }

        public StatValue HeroFoldsValue => GetValue(true, ActionTypes.Fold);
        public StatValue HeroCallsValue => GetValue(true, ActionTypes.Call);
        public StatValue HeroRaisesValue => GetValue(true, ActionTypes.Raise);
        public StatValue HeroBetsValue => GetValue(true, ActionTypes.Bet);
        public StatValue HeroChecksValue => GetValue(true, ActionTypes.Check);
        public StatValue VillFoldsValue => GetValue(false, ActionTypes.Fold);
        public StatValue VillCallsValue => GetValue(false, ActionTypes.Call);
        public StatValue VillRaisesValue => GetValue(false, ActionTypes.Raise);
        public StatValue VillBetsValue => GetValue(false, ActionTypes.Bet);
        public StatValue VillChecksValue => GetValue(false, ActionTypes.Check);

        /// <summary>
        /// The villain had a chance to bet or check as his next action.
        /// </summary>
        public bool HasVillBetCheckOpps => Datas.Any(x => !x.IsHerosNextAction && (x.ActionType == ActionTypes.Bet || x.ActionType == ActionTypes.Check) && x.Opps > 0);

        /// <summary>
        /// The big blind's next action against a limp: raise or check, with the opportunities he
        /// had.
        /// </summary>
        public StatValue NextVillOnBBRaiseAgainstLimp => GetValue(false, ActionTypes.Raise);
        public StatValue NextVillOnBBCheckAgainstLimp => GetValue(false, ActionTypes.Check);
        /// <summary>
        /// Only the villain's check entry supplies this count, and it is 0 when that entry does not
        /// exist. Both values above it read the same entries as VillRaisesValue and
        /// VillChecksValue.
        /// </summary>
        public int NextVillOnBBAgainstLimpOpps => Get(false, ActionTypes.Check)?.Opps ?? 0;
    }
}
