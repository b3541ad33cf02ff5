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
        /// A text that is the same for rows with the same actions in the same order.
        /// </summary>
        public string GetActionsHash()
        {
            return string.Join(";", Actions.Select(x => x.ToString()));
        }
    }
}
