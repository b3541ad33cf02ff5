/*
 * Init registers RangeResearchDbServiceOnlyPlayers as the IRangeResearchDbService that
 * RangeReportBuilder resolves.
 */
using Common;

namespace ZenreVex.RangeResearch
{
    public class RangeResearchModule
    {
        public void Init()
        {
            Workflow.RegisterInstance<IRangeResearchDbService>(new RangeResearchDbServiceOnlyPlayers());
        }
    }
}
