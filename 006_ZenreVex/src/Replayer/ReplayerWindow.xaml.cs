/*
 * Code-behind for the replayer window: it binds the view model as data context and, on load,
 * measures the hand view so the window keeps its aspect ratio when resized. When the props request
 * a HUD, a HUD controller is attached to the window handle after load and started on the current
 * hand. On close, navigation is stopped and the controller is disposed.
 */
namespace ZenreVex.Replayer
{
    using System.Windows;
    using System.Windows.Interop;

    using global::Common;
    using ZenreVex.Hud;

    /// <summary>
    /// Interaction logic for ReplayerWindow.xaml
    /// </summary>
    public partial class ReplayerWindow
    {
        private readonly bool needUpdateWindowSize;

        private ReplayerViewModel viewModel;

        private ReplayerViewProps props;

        private bool openNearMouse;

        /// <summary>
        /// These three values are measured once on load and reused by every later resize.
        /// </summary>
        private double widthToHeightRatio;

        private double windowHeightWithoutHandView;

        private double windowWidthWithoutHandView;

        public ReplayerHudController HudController;

        /// <summary>
        /// needUpdateWindowSize: the window carries a HUD over its hand (ShowHud).
        /// </summary>
        public ReplayerWindow(ReplayerViewModel viewModel, bool needUpdateWindowSize, bool openNearMouse)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            this.needUpdateWindowSize = needUpdateWindowSize;
            this.openNearMouse = openNearMouse;
            DataContext = viewModel;
            Loaded += ReplayerWindow_Loaded;
            Closing += ReplayerWindow_OnClosing;
            Closed += ReplayerWindow_OnClosed;
        }

        public static ReplayerWindow Create(ReplayerViewProps props, bool openNearMouse = true)
        {
            // props is assigned after the constructor has run, so only the load and later handlers
            // read it.
            return new ReplayerWindow(new ReplayerViewModel(props), props.Options.ShowHud, openNearMouse) { props = props };
        }

        private void CloseReplayer()
        {
            viewModel.OnReplayerClosed();
            HudController?.Dispose();
        }
        
        private void ReplayerWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (openNearMouse)
            {
                WindowPositionHelper.MoveCenterToMouse(this);
            }

            widthToHeightRatio = HandView.ActualWidth / HandView.ActualHeight;
            windowHeightWithoutHandView = ActualHeight - HandView.ActualHeight;
            // The leftover width is halved to give one side margin; OnRenderSizeChanged adds it
            // back twice.
            windowWidthWithoutHandView = (ActualWidth - HandView.ActualWidth - HandList.ActualWidth) / 2;

            if (needUpdateWindowSize)
            {
                // The window handle exists once the window has loaded, which is why the controller
                // is created here.
                HudController = new ReplayerHudController(
                    new WindowInteropHelper(this).Handle,
                    viewModel,
                    props.HudProfile) { IsEditorsPreview = props.Options.IsEditorsPreview };
                HudController.OnHandStarted(viewModel.CurrentHand.Hand, viewModel.CurrentHand.NicknameOnPrefferedSeat);
            }
        }

        /// <summary>
        /// A height change recomputes width from the new height; otherwise height is derived from
        /// the new width. E.g. ratio 1.5, chrome height 40, side margins 5, list 200 and new width
        /// 810 give height 40 + (810 - 10 - 200) / 1.5 = 440.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            if (!sizeInfo.WidthChanged)
            {
                Width = (sizeInfo.NewSize.Height - windowHeightWithoutHandView) * widthToHeightRatio + 2 * windowWidthWithoutHandView + HandList.ActualWidth;
            }
            else
            {
                Height = windowHeightWithoutHandView + (sizeInfo.NewSize.Width - 2 * windowWidthWithoutHandView - HandList.ActualWidth) / widthToHeightRatio;
            }
        }

        private void ReplayerWindow_OnClosing(object sender, System.EventArgs e)
        {
            // Stops navigation early; Closed repeats this through CloseReplayer and also disposes
            // the HUD controller.
            viewModel?.OnReplayerClosed();
        }

        private void ReplayerWindow_OnClosed(object sender, System.EventArgs e)
        {
            CloseReplayer();
        }
    }
}
