/*
 * Tracks the pot as chips still in front of players (PotInCenter) and a running TotalPot. Each
 * deal adds the center amount to the total.
 */
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess.Helpers;

namespace ZenreVex.Live
{
    public class PotStateLive
    {
        public double PotInCenter;
        public double TotalPot;

        public void HandleDeal()
        {
            TotalPot += PotInCenter;
            PotInCenter = 0;
        }

        public void HandlePotInCenterChanged(double potInCenter)
        {
            PotInCenter = potInCenter;
        }

        /// <summary>
        /// Both amounts must match within tolerance, otherwise an InvalidHandLiveDataException is
        /// thrown with both states.
        /// </summary>
        public void CompareOrThrow(PotStateLive other)
        {
            if (!other.PotInCenter.IsAlmostEqual(PotInCenter) || !other.TotalPot.IsAlmostEqual(TotalPot))
                throw new InvalidHandLiveDataException(string.Format("Comparing two pot states has failed: {0} vs. {1}", this, other));
        }

        public static PotStateLive FromHandFrame(HandFrame handFrame)
        {
            if (handFrame.Pot == null)
            {
                // With no pot reading, the pot is rebuilt from stacks: total is what all players
                // have put in, and center is that minus outstanding bets. For example, initial
                // stacks of 100 and 100 with current stacks of 90 and 80 and bets of 10 and 20
                // give total 30 and center 0.
                var totalPot = handFrame.PlayerFrames.Sum(x => x.Player.InitialStacksize - x.Stacksize);
                var potInCenter = totalPot - handFrame.PlayerFrames.Sum(x => x.BetAmount);
                return new PotStateLive
                {
                    TotalPot = totalPot,
                    PotInCenter = potInCenter,
                };
            }
            
            return new PotStateLive
            {
                PotInCenter = handFrame.Pot?.PotInCenter ?? 0,
                TotalPot = handFrame.Pot?.TotalPot ?? 0,
            };
        }

        public override string ToString()
        {
            return string.Format("{0} in center of {1}", PotInCenter, TotalPot);
        }
    }
}
