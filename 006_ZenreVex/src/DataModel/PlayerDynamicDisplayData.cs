/*
 * Snapshot of one player's display state within a hand: street, players left, fold flags, preflop
 * actions, filter ids that matched, and effective stacks in big blinds and M. Equals compares
 * every field except Player. It treats the filter id sets as equal when they hold the same
 * members, and the stack values as equal when IsAlmostEqual accepts them. Log writes the fields as
 * key-value pairs through reflection and then lists the matched filters by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    public class PlayerDynamicDisplayData : IEquatable<PlayerDynamicDisplayData>
    {
        public NicknameRoom Player;
        public Streets CurrentStreet;
        public int PlayersLeftCount;
        public bool IsFolded;
        public bool IsHeroFolded;
        public bool OpenRaisedPreflop;
        public bool CalledOpenRaisePreflop;
        public bool Did3betPreflop;
        public bool Called3betPreflop;
        public bool IsHeadsUpOnFlop;
        /// <summary>
        /// Must be non-null for both Equals and Log, which read its Count directly.
        /// </summary>
        public HashSet<int> HitedDisplayFiltersIds;
        public double? EffStackOnFirstActionInBB;
        public double? EffStackOnFirstActionInM;
        public double? EffStackOnFirstActionAmongVpipedInBB;
        public double? EffStackOnFirstActionAmongVpipedInM;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(PlayerDynamicDisplayData other)
        {
            // Player is left out, so two players in the same state compare equal. other must be
            // non-null.
            return CurrentStreet == other.CurrentStreet &&
                   PlayersLeftCount == other.PlayersLeftCount &&
                   IsFolded == other.IsFolded &&
                   IsHeroFolded == other.IsHeroFolded &&
                   OpenRaisedPreflop == other.OpenRaisedPreflop &&
                   CalledOpenRaisePreflop == other.CalledOpenRaisePreflop &&
                   Did3betPreflop == other.Did3betPreflop &&
                   Called3betPreflop == other.Called3betPreflop &&
                   IsHeadsUpOnFlop == other.IsHeadsUpOnFlop &&
                   HitedDisplayFiltersIds.Count == other.HitedDisplayFiltersIds.Count &&
                   HitedDisplayFiltersIds.All(x => other.HitedDisplayFiltersIds.Contains(x)) &&
                   other.HitedDisplayFiltersIds.All(x => HitedDisplayFiltersIds.Contains(x)) &&
                   EffStackOnFirstActionInBB.IsAlmostEqual(other.EffStackOnFirstActionInBB) &&
                   EffStackOnFirstActionInM.IsAlmostEqual(other.EffStackOnFirstActionInM) &&
                   EffStackOnFirstActionAmongVpipedInBB.IsAlmostEqual(other.EffStackOnFirstActionAmongVpipedInBB) &&
                   EffStackOnFirstActionAmongVpipedInM.IsAlmostEqual(other.EffStackOnFirstActionAmongVpipedInM);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Log(InspectorViewerContext context)
        {
            context.StartGroup(Player.Nickname);

            // GetFields returns the public fields, so Player and all flags and stacks are logged.
            // The HashSet is skipped because it gets its own listing below.
            foreach (var fi in typeof(PlayerDynamicDisplayData).GetFields())
            {
                if (fi.FieldType == typeof(HashSet<int>))
                {
                    continue;
                }

                context.AppendKeyValue(fi.Name, fi.GetValue(this));
            }

            if (HitedDisplayFiltersIds.Count == 0)
            {
                context.AppendLine("HitedDisplayFiltersIds is empty");
            }
            else
            {
                // Each id is resolved to its Filter entity so the filter's name is logged instead
                // of the number.
                context.StartGroup("HitedDisplayFiltersIds");
                HitedDisplayFiltersIds.ForEach(x => context.AppendLine(x.GetEntity<Filter>().Name));
            }
        }
    }
}
