using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.Replayer
{
    public class ReplayerViewPropsBuilder
    {
        private readonly ReplayerViewProps props;

        public ReplayerViewPropsBuilder(HandViewProps handViewProps)
        {
            props = new ReplayerViewProps { HandViewProps = handViewProps };
        }

        /// <summary>
        /// Shows the HUD of this profile over the replayed hand.
        /// </summary>
        public ReplayerViewPropsBuilder HudProfile(HudProfile hudProfile)
        {
            props.HudProfile = hudProfile;
            props.Options.ShowHud = hudProfile != null;
            return this;
        }

        /// <summary>
        /// The replayer previews a HUD being edited.
        /// </summary>
        public ReplayerViewPropsBuilder EditorsPreview(bool isEditorsPreview)
        {
            props.Options.IsEditorsPreview = isEditorsPreview;
            return this;
        }

        public ReplayerViewProps Build()
        {
            return props;
        }
    }
}
