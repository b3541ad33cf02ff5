using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// One row of a street filter: a player's consecutive actions that a hand must show.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class ActionRow
    {
        [ProtoMember(1)]
        public List<ActionInFilter> Actions = new List<ActionInFilter>();

        public ActionRow()
        {
        }

        public ActionRow(IEnumerable<ActionInFilter> actions)
        {
            Actions = actions.ToList();
        }

        /// <summary>
        /// A row without actions asks for nothing (as in StreetFilterOptions.HasAction).
        /// </summary>
        public bool IsDefault()
        {
            return Actions.Count == 0;
        }

        /// <summary>
        /// Each action here, in order, overlaps an action of other; villains' actions of other
        /// passed over on the way are counted in opponentActionCount. Actions of other after the
        /// last matched one are not looked at, so the caller compares the counts.
        /// </summary>
        public bool Overlaps(ActionRow other, out int opponentActionCount)
        {
            opponentActionCount = 0;
            int index = 0;
            foreach (ActionInFilter action in Actions)
            {
                while (index < other.Actions.Count && !other.Actions[index].IsPlayersAction && !action.Overlaps(other.Actions[index]))
                {
                    opponentActionCount++;
                    index++;
                }

                if (index == other.Actions.Count || !action.Overlaps(other.Actions[index]))
                    return false;

                index++;
            }

            return true;
        }

        /// <summary>
        /// A text that is the same for rows with the same actions in the same order.
        /// </summary>
        public string GetActionsHash()
        {
            return string.Join(";", Actions.Select(x => x.ToString()));
        }
    }
}
