/*
 * Plain mutable container that pairs one player with bet amounts, stack sizes and a called flag.
 */
namespace ZenreVex.ParseAndProcess
{
    public class CurrentActionData
    {
        public double BetAmount;
        public double InitialStacksizeOnStreet;

        public PlayerInHand Player;

        public double Stacksize;
        public double UncalledBet;
        public bool IsCalled;
    }
}
