using System.Linq;
using Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Copies of a hand cut at a point of its play and processed, for the replayer's HUD. A null
    /// regHelper means the registered one.
    /// </summary>
    public static class HandHelper
    {
        /// <summary>
        /// The hand before its first action.
        /// </summary>
        public static Hand GetHandInInitialStateProcessed(Hand hand, IRegHelper regHelper)
        {
            Hand initial = hand.CloneByParsingHh();
            ActionInHand firstAction = initial.FirstAction;
            if (firstAction != null)
            {
                initial.RemoveActionUntilIncluding(firstAction);
            }

            return initial.Process(regHelper ?? Workflow.Get<IRegHelper>());
        }

        /// <summary>
        /// The hand up to and including its action at actionIndex (among all its actions); when
        /// street is later than that action's street, that street's board has been dealt too.
        /// </summary>
        public static Hand GetPartialHandProcessed(Hand hand, int actionIndex, Streets street, IRegHelper regHelper)
        {
            Hand partial = hand.CloneByParsingHh();
            ActionInHand action = partial.GetAllActions().ElementAt(actionIndex);
            StreetData dealt = street > action.Street ? partial.GetStreetData(street) : null;

            partial.RemoveActionsAfter(action.Street, partial.GetPlayersActionsOnStreet(action.Nickname, action.Street).ToList().IndexOf(action), action.Nickname);
            if (dealt != null)
            {
                dealt.Actions.Clear();
                partial.StreetDatas.Add(dealt);
            }

            return partial.Process(regHelper ?? Workflow.Get<IRegHelper>());
        }
    }
}
