/*
 * Runs the hand validators in a fixed order, then checks the pot. A wrapper turns any failure into
 * false.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyHandHelper
    {
        public static bool VerifyOrCatch(Hand hand)
        {
            try
            {
                VerifyFinalState(hand);
                return true;
            }
            catch (Exception)
            {
                // Any exception type gives false, not only InvalidHandDataException.
                return false;
            }
        }

        public static void VerifyFinalState(Hand hand)
        {
            // The first check that fails throws and stops the later ones.
            new VerifyActionAfterFoldOrAllin().Verify(hand);
            new VerifyHandActionOnStreet().Verify(hand);

            new VerifyHandActionOrder().Verify(hand);

            // A pot of zero fails too.
            if (hand.FinalPotSize <= 0)
            {
                throw new InvalidHandDataException(string.Format("Pot = {0} can't be negative", hand.FinalPotSize), null);
            }
        }
    }
}
