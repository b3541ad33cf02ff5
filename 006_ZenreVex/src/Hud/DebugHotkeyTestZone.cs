namespace ZenreVex.Hud
{
    /// <summary>
    /// Switches for trying HUD behaviour by hand; all off in normal running.
    /// </summary>
    public static class DebugHotkeyTestZone
    {
        /// <summary>
        /// Dynamic messages and hands are ignored, so only hands from history files update HUDs.
        /// </summary>
        public static bool DisableDynamicHuds;

        /// <summary>
        /// The table client area is not read, so HUD bounds are calculated without it.
        /// </summary>
        public static bool AddPrescaledRectForHudBoundsCalulation;
    }
}
