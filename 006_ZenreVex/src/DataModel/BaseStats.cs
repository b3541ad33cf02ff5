namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's preflop counters as kept in the players table (vpip_cases, pfr_cases, vpip_opps,
    /// limp_cases, limp_opps, hands). VPIP and PFR are percentages of the VPIP opportunities.
    /// </summary>
    public class BaseStats
    {
        public int VpipCases;
        public int PfrCases;
        public int VpipOpps;
        public int LimpCases;
        public int LimpOpps;
        public int Hands;

        public double Vpip => VpipOpps == 0 ? 0 : VpipCases * 100.0 / VpipOpps;

        public double Pfr => VpipOpps == 0 ? 0 : PfrCases * 100.0 / VpipOpps;

        /// <summary>
        /// Adds another player's counters (an alias sums its players); a player without stats
        /// (null) adds nothing.
        /// </summary>
        public void Add(BaseStats stats)
        {
            if (stats == null)
                return;

            VpipCases += stats.VpipCases;
            PfrCases += stats.PfrCases;
            VpipOpps += stats.VpipOpps;
            LimpCases += stats.LimpCases;
            LimpOpps += stats.LimpOpps;
            Hands += stats.Hands;
        }
    }
}
