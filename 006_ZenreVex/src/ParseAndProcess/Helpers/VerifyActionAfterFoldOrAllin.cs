/*
 * Walks a hand's actions in order and throws InvalidHandDataException, with the hand attached,
 * when a player acts again after folding or going all-in.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyActionAfterFoldOrAllin : IVerifyHand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Verify(Hand hand)
        {
            HashSet<string> processedPlayers = new HashSet<string>();

            foreach (var action in hand.GetAllActions())
            {
                if (processedPlayers.Contains(action.Nickname))
                {
                    throw new InvalidHandDataException(string.Format("Player \"{0}\" did {1} after fold", action.Nickname, action.Type), hand);
                }

                // A nickname is added only after its check, so the fold or all-in action itself
                // passes, and any later action by that nickname throws.
                if (action.Type == ActionTypes.Fold || action.IsAllin)
                {
                    processedPlayers.Add(action.Nickname);
                }
            }
        }
    }
}
