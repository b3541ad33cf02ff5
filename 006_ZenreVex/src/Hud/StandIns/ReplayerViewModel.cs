// STAND-IN: src/Replayer/ReplayerViewModel.cs (the replayer window's view model) stays out of the build:
// it needs the hand-list engine (Domain.Replayer, StateMachines.HandViewer, PluginInstance,
// ServiceContracts.HandViewer) that this tree does not hold. The HUD only reads its current hand; this
// plain stand-in carries that one member so the HUD files can build. Drop it when the real one builds.
namespace ZenreVex.Replayer
{
    using global::Common;

    public class ReplayerViewModel : ObservableObject
    {
        public ReplayerHandViewModel CurrentHand { get; set; }
    }
}
