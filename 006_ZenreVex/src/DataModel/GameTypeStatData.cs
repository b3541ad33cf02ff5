/*
 * Holds per-game-type statistics: a map from filter short id to StatData, plus a hand count and
 * the total amount won, serialized with protobuf. Lookups by int filter id pass through
 * GetFilterShortId to reach the same ushort keys the ushort overloads use. AddData and CombineWith
 * merge another instance into this one in place. They add into existing StatData entries and clone
 * new ones. SplitOn and FromSplitedData break the filter map into chunks and rebuild it, carrying
 * the totals on the first chunk only, so summing the chunks restores them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class GameTypeStatData
    {
        [ProtoMember(1)]
        public Dictionary<ushort, StatData> FiltersData = new Dictionary<ushort, StatData>();
        [ProtoMember(2)]
        public int HandsCount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [ProtoMember(3)]
        public float AmountWon { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public double WinRate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This is the amount won per hand times 100; for example, 5 won over 200 hands
                // gives 2.5. It is float division, so zero hands yields infinity or NaN rather
                // than an exception.
                return (AmountWon / HandsCount) * 100;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData Clone()
        {
            // Each StatData is cloned, so changing the copy's filter entries leaves the original's
            // untouched.
            return new GameTypeStatData
                   {
                       HandsCount = HandsCount,
                       AmountWon = AmountWon,
                       FiltersData = FiltersData.ToDictionary(kv => kv.Key, kv => kv.Value.Clone())
                   };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData GetStatData(ushort filterShortId)
        {
            StatData statData;
            // Returns null, not an empty StatData, when the filter has no entry.
            if (FiltersData.TryGetValue(filterShortId, out statData))
                return statData;
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual StatData GetStatData(int filterId)
        {
            StatData statData;
            if (FiltersData.TryGetValue(filterId.GetFilterShortId(), out statData))
                return statData;
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData GetRequiredStatData(RequiredStats requiredStat)
        {
            // The RequiredStats value is cast to int and treated as a filter id, so it goes
            // through the same short-id mapping.
            return GetStatData((int)requiredStat);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddStatData(ushort filterShortId, StatData statData)
        {
            // Dictionary.Add throws ArgumentException if this short id is already present; merging
            // goes through AddData instead.
            FiltersData.Add(filterShortId, statData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddStatData(int filterId, StatData statData)
        {
            FiltersData.Add(filterId.GetFilterShortId(), statData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetOpportunities(int filterId)
        {
            StatData statData;
            if (FiltersData.TryGetValue(filterId.GetFilterShortId(), out statData))
                return statData.Opportunities;
            // A filter with no entry counts as zero opportunities.
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData AddData(GameTypeStatData gameTypeStatData)
        {
            foreach (var kv in gameTypeStatData.FiltersData)
            {
                StatData statData;
                // An existing entry is changed in place by StatData.AddData. A missing one is
                // cloned, so later merges into this instance don't alter the source's StatData.
                if (FiltersData.TryGetValue(kv.Key, out statData))
                    statData.AddData(kv.Value);
                else
                    FiltersData.Add(kv.Key, kv.Value.Clone());
            }
            HandsCount += gameTypeStatData.HandsCount;
            AmountWon += gameTypeStatData.AmountWon;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData CombineWith(GameTypeStatData gameTypeStatData)
        {
            // Performs the same merge as AddData, step for step.
            foreach (var kv in gameTypeStatData.FiltersData)
            {
                StatData statData;
                if (FiltersData.TryGetValue(kv.Key, out statData))
                    statData.AddData(kv.Value);
                else
                    FiltersData.Add(kv.Key, kv.Value.Clone());
            }
            HandsCount += gameTypeStatData.HandsCount;
            AmountWon += gameTypeStatData.AmountWon;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData IncrementAmountWon(double amountWon)
        {
            // The double is narrowed to float, so any precision beyond float's is lost.
            AmountWon += (float)amountWon;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData IncrementHandsCount(int hands = 1)
        {
            HandsCount += hands;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<GameTypeStatData> SplitOn(int chunksCount)
        {
            var first = true;
            // Only the first chunk carries HandsCount and AmountWon, and the rest keep zero, so
            // FromSplitedData's sums equal the original totals. Chunks are built lazily as the
            // caller enumerates.
            foreach (var statDatas in FiltersData.SplitOn(chunksCount))
            {
                var data = new GameTypeStatData
                           {
                               FiltersData = statDatas
                           };
                if (first)
                {
                    first = false;
                    data.AmountWon = AmountWon;
                    data.HandsCount = HandsCount;
                }
                yield return data;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GameTypeStatData FromSplitedData(IEnumerable<GameTypeStatData> datas)
        {
            var data = new GameTypeStatData();
            foreach (var someData in datas)
            {
                // Chunks must have disjoint keys, since Add throws on a key repeated across
                // chunks. The StatData objects are inserted as they are, not cloned.
                data.HandsCount += someData.HandsCount;
                data.AmountWon += someData.AmountWon;
                foreach (var kvp in someData.FiltersData)
                    data.FiltersData.Add(kvp.Key, kvp.Value);
            }
            return data;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GameTypeStatData Union(IEnumerable<GameTypeStatData> datas)
        {
            var data = new GameTypeStatData();
            foreach (var someData in datas)
            {
                // Each input is merged through AddData, so overlapping filter keys are summed and
                // the result shares no StatData with the inputs.
                data.AddData(someData);
            }

            return data;
        }
    }
}
