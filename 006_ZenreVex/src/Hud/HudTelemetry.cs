using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Properties about HUD use sent with the closing event. Nothing in the program records the
    /// tables played yet (PlayedTableData and TableTelemetryData are not filled anywhere), so the
    /// closing event goes out without any.
    /// </summary>
    public static class HudTelemetry
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> GetProperties()
        {
            return new Dictionary<string, string>();
        }
    }
}
