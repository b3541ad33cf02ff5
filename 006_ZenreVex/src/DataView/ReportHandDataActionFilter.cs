/*
 * Filters ReportHandData hands by the player's action pattern on each street, by all-in street, by
 * last street and by player count on the flop. The filter is serialized through protobuf. An empty
 * list or a null value means "any". Hits accepts a hand only when every criterion that is set
 * matches. HitsAllHands reports whether no criterion is set. Equals compares the lists and every
 * scalar field, including the exact-match flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Предоставляет функцию фильтрации <see cref="ReportHandData"/> по действию игрока
    /// </summary>
    [ProtoContract]
    public class ReportHandDataActionFilter : IEquatable<ReportHandDataActionFilter>
    {
        /// <summary>
        /// Действие игрока на префлопе
        /// </summary>
        [ProtoMember(1)]
        public List<PreflopActionRows> PreflopActionRows = new List<PreflopActionRows>();

        /// <summary>
        /// Действие игрока на флопе
        /// </summary>
        [ProtoMember(2)]
        public List<PostflopActionRows> FlopActionRows = new List<PostflopActionRows>();

        /// <summary>
        /// Действие игрока на терне
        /// </summary>
        [ProtoMember(3)]
        public List<PostflopActionRows> TurnActionRows = new List<PostflopActionRows>();

        /// <summary>
        /// Действие игрока на ривере
        /// </summary>
        [ProtoMember(4)]
        public List<PostflopActionRows> RiverActionRows = new List<PostflopActionRows>();

        /// <summary>
        /// Действие до текущего действия игрока на префлопе
        /// </summary>
        [ProtoMember(5)]
        public List<PreflopActionFacing> PreflopActionFacing = new List<PreflopActionFacing>();

        /// <summary>
        /// Улица на которой игрок сделал ALLIN
        /// </summary>
        [ProtoMember(6)]
        public Streets? AllInStreet;

        /// <summary>
        /// Последняя улица игрока
        /// </summary>
        [ProtoMember(9)]
        public Streets? LastStreet;

        /// <summary>
        /// Количество игроков на флопе
        /// </summary>
        [ProtoMember(10)]
        public PlayersCountOnFlop? PlayersCountOnFlop;

        /// <summary>
        /// Последний паттерн на префлопе
        /// </summary>
        [ProtoMember(11, IsRequired = true)]
        public bool IsLastPlayersActionOnStreetPreflop;
        /// <summary>
        /// Последний паттерн на флопе
        /// </summary>
        [ProtoMember(12, IsRequired = true)]
        public bool IsLastPlayersActionOnStreetFlop;
        /// <summary>
        /// Последний паттерн на терне
        /// </summary>
        [ProtoMember(13, IsRequired = true)]
        public bool IsLastPlayersActionOnStreetTurn;
        /// <summary>
        /// Последний паттерн на ривере
        /// </summary>
        [ProtoMember(14, IsRequired = true)]
        public bool IsLastPlayersActionOnStreetRiver;

        /// <summary>
        /// Проверяет удовлетворяет-ли <see cref="ReportHandData"/> параметрам действия игрока
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Hits(ReportHandData data)
        {
            // A non-empty list acts as an OR of allowed situations: the hand passes if its facing
            // value equals any entry.
            if (PreflopActionFacing.Count > 0 && !PreflopActionFacing.Any(x => x == data.PreflopActionFacing))
                return false;

            // With IsLastPlayersActionOnStreetPreflop set, the hand's row must equal an entry.
            // Without it, the hand's row only needs to start with an entry, so the pattern also
            // matches hands where the player acted again later on the street.
            if (PreflopActionRows.Count > 0 
                && (IsLastPlayersActionOnStreetPreflop 
                    ? !PreflopActionRows.Any(x => x == data.PreflopActionRow) 
                    : !PreflopActionRows.Any(x => data.PreflopActionRow.StartsWith(x)))
                    )
                return false;

            // The flop uses the same exact-or-prefix rule, driven by its own flag.
            if (FlopActionRows.Count > 0
                && (IsLastPlayersActionOnStreetFlop
                    ? !FlopActionRows.Any(x => x == data.FlopActionRow)
                    : !FlopActionRows.Any(x => data.FlopActionRow.StartsWith(x))))

                return false;

            // The turn applies the same test, first storing whether any entry matched.
            if (TurnActionRows.Count > 0)
            {
                var hasTurnAction = IsLastPlayersActionOnStreetTurn
                    ? TurnActionRows.Any(x => x == data.TurnActionRow)
                    : TurnActionRows.Any(x => data.TurnActionRow.StartsWith(x));

                // The hand fails when no turn entry matched under the chosen rule.
                if (hasTurnAction == false)
                    return false;
            }

            // The river mirrors the other streets, using IsLastPlayersActionOnStreetRiver.
            if (RiverActionRows.Count > 0
                && (IsLastPlayersActionOnStreetRiver
                    ? !RiverActionRows.Any(x => x == data.RiverActionRow)
                    : !RiverActionRows.Any(x => data.RiverActionRow.StartsWith(x))
                    ))
                    return false;

            // A null scalar criterion accepts any value. A set criterion must equal the hand's
            // value exactly.
            if (AllInStreet != null && AllInStreet != data.AllInStreet)
                return false;

            if (LastStreet != null && LastStreet != data.LastStreet)
                return false;

            // PlayersCountOnFlop is compared by its value only when the filter sets it.
            if (PlayersCountOnFlop != null && data.PlayersCountOnFlop != PlayersCountOnFlop.Value)
                return false;

            // This is reached only when every criterion that is set has matched, so a filter with
            // nothing set passes every hand.
            return true;
        }

        /// <summary>
        /// Returns true when every list is empty and every scalar is null, which is exactly when
        /// Hits accepts any hand. The four IsLast flags are not checked here because Hits only
        /// reads them while their list is non-empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HitsAllHands()
        {
            if (PreflopActionFacing.Count > 0 || PreflopActionRows.Count > 0)
                return false;

            if (FlopActionRows.Count > 0)
                return false;

            if (TurnActionRows.Count > 0)
                return false;

            if (RiverActionRows.Count > 0)
                return false;

            if (AllInStreet != null)
                return false;

            if (LastStreet != null)
                return false;

            if (PlayersCountOnFlop != null)
                return false;

            return true;
        }

        // IEquatable

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(ReportHandDataActionFilter other)
        {
            // The other filter must not be null, because its fields are read without a check. Each
            // list is compared through ContainstSameElementsRegardlessOrder.
            if (PreflopActionFacing.ContainstSameElementsRegardlessOrder(other.PreflopActionFacing) == false)
                return false;

            if (PreflopActionRows.ContainstSameElementsRegardlessOrder(other.PreflopActionRows) == false)
                return false;

            if (FlopActionRows.ContainstSameElementsRegardlessOrder(other.FlopActionRows) == false)
                return false;

            if (TurnActionRows.ContainstSameElementsRegardlessOrder(other.TurnActionRows) == false)
                return false;

            if (RiverActionRows.ContainstSameElementsRegardlessOrder(other.RiverActionRows) == false)
                return false;

            // Nullable comparison: two nulls are equal, while null and any set street are not.
            if (AllInStreet != other.AllInStreet)
                return false;

            if (LastStreet != other.LastStreet)
                return false;

            if (PlayersCountOnFlop != other.PlayersCountOnFlop)
                return false;

            // Unlike HitsAllHands, Equals compares the four exact-match flags, so filters with
            // identical lists but different flags are unequal.
            if (IsLastPlayersActionOnStreetPreflop != other.IsLastPlayersActionOnStreetPreflop)
                return false;
            if (IsLastPlayersActionOnStreetFlop != other.IsLastPlayersActionOnStreetFlop)
                return false;
            if (IsLastPlayersActionOnStreetTurn != other.IsLastPlayersActionOnStreetTurn)
                return false;
            if (IsLastPlayersActionOnStreetRiver != other.IsLastPlayersActionOnStreetRiver)
                return false;

            return true;
        }

        
    }
}
