using System;
using System.Diagnostics;
using Gurock.SmartInspect;

namespace Common
{
    public partial class MemoryProvider
    {
        /// <summary>
        /// Reads the available memory from the "Memory\Available MBytes" performance counter. Where
        /// the counter can't be opened it stays null (available memory then reads as unknown), and
        /// only the first such failure is logged.
        /// </summary>
        public MemoryProvider(Session log)
        {
            this.log = log;
            try
            {
                ramCounter = new PerformanceCounter("Memory", "Available MBytes");
            }
            catch (Exception x)
            {
                if (!first)
                {
                    first = true;
                    Logger.Main.LogException("Memory performance counter is not available", x);
                }
            }
        }
    }
}
