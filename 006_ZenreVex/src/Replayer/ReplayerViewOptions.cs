namespace ZenreVex.Replayer
{
    /// <summary>
    /// Switches for how the replayer is set up.
    /// </summary>
    public class ReplayerViewOptions
    {
        /// <summary>
        /// The small replayer, with its own saved width.
        /// </summary>
        public bool IsMini { get; set; }

        public bool ShowHud { get; set; }

        public bool IsEditorsPreview { get; set; }
    }
}
