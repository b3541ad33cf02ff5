using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// A hand to open in the replayer and how the replayer shows it. Built with
    /// Create(handViewProps)...Build().
    /// </summary>
    public class ReplayerViewProps
    {
        public HandViewProps HandViewProps { get; set; }

        /// <summary>
        /// The HUD profile shown over the replayed hand.
        /// </summary>
        public HudProfile HudProfile { get; set; }

        public ReplayerViewOptions Options { get; set; } = new ReplayerViewOptions();

        public static ReplayerViewPropsBuilder Create(HandViewProps handViewProps)
        {
            return new ReplayerViewPropsBuilder(handViewProps);
        }
    }
}
