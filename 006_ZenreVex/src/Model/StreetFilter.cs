/*
 * StreetDetails limits a street by its initial player count and pot size, and can report whether
 * it is unrestricted, describe itself, compare itself and test overlap. StreetFilterOptions pairs
 * a street with optional details and a list of action rows. Its constructors and helpers build and
 * edit those rows. Overlaps first checks the details and then matches each of the other options'
 * rows against this one's rows. Along the way it sets an out flag that tells the caller whether a
 * hit case is still needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ZenreVex.Properties;
using ProtoBuf;

namespace ZenreVex.Model
{
    [Serializable]
    [ProtoContract]
    public class StreetDetails : IEquatable<StreetDetails>
    {
        [ProtoMember(1)] 
        public ZenreVex.Common.Range InitialPlayersCountRange;

        [ProtoMember(2)] 
        public ZenreVex.Common.Range InitialPotRange;

        public bool IsDefault()
        {
            // Default means the player range starts at 2, with a small float tolerance, and
            // reaches at least 10, and the pot range is zero to infinity.
            return InitialPlayersCountRange.Left <= 2.000001 &&
                   InitialPlayersCountRange.Right >= 10 &&
                   InitialPotRange.IsZeroToInf;
        }

        public string GetDescription()
        {
            // descr stays null when neither range is restricted. Each added part ends in a newline
            // before CutLastChar is applied to the joined text.
            string descr = null;

            if (!InitialPlayersCountRange.IsFrom2To10)
            {
                descr = $"{descr}{InitialPlayersCountRange.GetDescription(Properties.Poker.Players, 2)}\n";
            }

            if (!InitialPotRange.IsZeroToInf)
            {
                descr = $"{descr}{InitialPotRange.GetDescription(Properties.Poker.Pot, 2)}\n";
            }

            return descr == null ? null : descr.CutLastChar();
        }

        public bool Overlaps(StreetDetails other)
        {
            // Default details overlap anything, even null. A null other overlaps only in that
            // case.
            if (IsDefault())
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // Both ranges must overlap, using a 1e-05 tolerance.
            if (!InitialPlayersCountRange.Overlaps(other.InitialPlayersCountRange, 1e-05))
            {
                return false;
            }

            return InitialPotRange.Overlaps(other.InitialPotRange, 1e-05);
        }

        public bool Equals(StreetDetails other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // The static object.Equals copes with null ranges and otherwise calls the Range's own
            // Equals.
            return Equals(InitialPlayersCountRange, other.InitialPlayersCountRange) && Equals(InitialPotRange, other.InitialPotRange);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a subclass instance never equals a base
            // instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((StreetDetails)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplies by 397 and XORs to combine the two hashes; a null range counts as 0.
                return ((InitialPlayersCountRange != null ? InitialPlayersCountRange.GetHashCode() : 0) * 397) ^ (InitialPotRange != null ? InitialPotRange.GetHashCode() : 0);
            }
        }
    }

    [ProtoContract]
    public class StreetFilterOptions
    {
        [ProtoMember(1)] 
        public Streets Street;

        [ProtoMember(2)]
        public StreetDetails StreetDetails;

        [ProtoMember(3)] 
        public List<ActionRow> ActionRows;

        /// <summary>
        /// Empty options: no details and no action rows.
        /// </summary>
        public StreetFilterOptions()
        {
            // Every constructor chains here, so ActionRows starts as an empty list rather than
            // null.
            ActionRows = new List<ActionRow>();
        }

        public StreetFilterOptions(Streets street) : this()
        {
            Street = street;
        }

        /// <summary>
        /// One action row holding the given actions.
        /// </summary>
        public StreetFilterOptions(Streets street, List<ActionInFilter> actions) : this(street)
        {
            ActionRows.Add(new ActionRow(actions));
        }

        /// <summary>
        /// One action row per list.
        /// </summary>
        public StreetFilterOptions(Streets street, params List<ActionInFilter>[] actionRows) : this(street)
        {
            // Each list becomes its own row; calling with no lists adds no rows.
            ActionRows.AddRange(actionRows.Select(x => new ActionRow(x)));
        }

        public bool Alternative(StreetFilterOptions other)
        {
            return this.EqualsByProto(other);
        }

        public ActionRow FirstActionRow => ActionRows.FirstOrDefault();

        public bool HasAction()
        {
            // Rows with no actions do not count, so a list of only empty rows has no action.
            return ActionRows.FirstOrDefault(list => list.Actions.Count > 0) != null;
        }

        public bool IsDefault()
        {
            // A null StreetDetails counts as default.
            return (StreetDetails == null || StreetDetails.IsDefault()) && !HasAction();
        }

        public IEnumerable<string> GetActionsHashes()
        {
            return ActionRows.Select(x => x.GetActionsHash());
        }

        public bool IsFirstAction(ActionInFilter action, Func<ActionInFilter, bool> filterFunc)
        {
            var row = FindActionRowWithAction(action);
            // True only when the action's row exists and the action is the first one in it that
            // passes filterFunc. An action found in no row gives false.
            return row?.Actions.FirstOrDefault(filterFunc) == action;
        }

        private ActionRow FindActionRowWithAction(ActionInFilter a)
        {
            return ActionRows.FirstOrDefault(x => x.Actions.Contains(a));
        }

        public void AddActionRow(params ActionInFilter[] actions)
        {
            ActionRows.Add(new ActionRow(actions));
        }

        public void RemoveActionRows(Func<ActionRow, bool> predicate)
        {
            // RemoveAll takes a Predicate, so the Func is wrapped in a lambda.
            ActionRows.RemoveAll(x => predicate(x));
        }

        public ActionRow CreateActionRow()
        {
            var actionRow = new ActionRow();
            ActionRows.Add(actionRow);

            return actionRow;
        }

        public StreetDetails GetOrCreateStreetDetails()
        {
            // Creates the details on first use and stores them, so later edits to the result
            // persist.
            return StreetDetails ?? (StreetDetails = new StreetDetails());
        }

        public bool Overlaps(StreetFilterOptions other, out bool requiresHitCase)
        {
            if (Street != other.Street)
            {
                throw new InvalidOperationException("Can\'t check overlapping for different streets");
            }

            requiresHitCase = false;

            // When the details rule out overlap, the result is false and requiresHitCase stays
            // false.
            if (StreetDetails != null && !StreetDetails.Overlaps(other.StreetDetails))
                return false;

            // From here on, any false return leaves requiresHitCase true.
            requiresHitCase = true;

            int opponentActionCount;

            // When this has rows and other has none, the result is false. When this has none and
            // other has some, the inner loop never runs and the first other row returns false.
            // When both are empty, the result is true with requiresHitCase true.
            if (ActionRows.Count > 0)
            {
                if (other.ActionRows.Count == 0)
                    return false;
            }

            // Every row of other must overlap some row here, and the first overlapping row
            // decides. Example: that row has 2 actions, opponentActionCount is 1 and the other row
            // has 4. Because 3 < 4, the hit case is still required. If the other row had 3
            // actions, requiresHitCase would be cleared.
            foreach (ActionRow otherActionRow in other.ActionRows)
            {
                bool result = false;
                foreach (ActionRow actionRow in ActionRows)
                {
                    if (!actionRow.Overlaps(otherActionRow, out opponentActionCount))
                        continue;

                    result = true;

                    if (actionRow.Actions.Count + opponentActionCount < otherActionRow.Actions.Count)
                        break;

                    // Nothing sets the flag back to true later. So one fully covered row leaves it
                    // false, even if later rows fall short.
                    requiresHitCase = false;

                    break;
                }

                if (!result)
                    return false;
            }

            return true;
        }
    }
}
