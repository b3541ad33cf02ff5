using CalsaLia.PokerMasterCore;
using Gurock.SmartInspect;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Lets the PokerMaster core write to a log session of the program.
    /// </summary>
    public class PokerMasterLogger : ILoggerPM
    {
        private readonly Session log;

        public PokerMasterLogger(Session log)
        {
            this.log = log;
        }

        public void LogMessage(string message)
        {
            log.LogMessage(message);
        }

        public void LogWarning(string message)
        {
            log.LogWarning(message);
        }
    }
}
