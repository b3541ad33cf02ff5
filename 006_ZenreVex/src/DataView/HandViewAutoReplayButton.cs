using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZenreVex.Config;
using ZenreVex.Replayer;

namespace ZenreVex.DataView
{
	/// <summary>
	/// The hand view's auto replay button (shown when the hand view settings' AutoReplay is on): it
	/// opens the hand in the mini replayer and plays it, an action every
	/// ConfigReplayer.AutoPlayActionIntervalMs (a second while that is unset), up to its end or
	/// until the replayer is closed.
	/// </summary>
	public partial class HandViewAutoReplayButton : UserControl
	{
		private readonly HandViewProps props;

		public HandViewAutoReplayButton(HandViewProps props)
		{
			this.props = props;
			var button = new Button { Content = "\u25B6", ToolTip = "Auto replay", Padding = new Thickness(4, 0, 4, 0) };
			button.Click += (s, e) => Play();
			Content = button;
		}

		private void Play()
		{
			ReplayerViewProps replayerProps = ReplayerViewProps.Create(props).Build();
			replayerProps.Options.IsMini = true;
			ReplayerWindow window = ReplayerWindow.Create(replayerProps);
			int intervalMs = ConfigReplayer.I.AutoPlayActionIntervalMs > 0 ? ConfigReplayer.I.AutoPlayActionIntervalMs : 1000;
			var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(intervalMs) };
			timer.Tick += (s, e) =>
			{
				ReplayerHandViewModel hand = ((ReplayerViewModel)window.DataContext).CurrentHand;
				if (hand.IsNextActionAvailable)
					hand.OnNextAction();
				else
					timer.Stop();
			};
			window.Closed += (s, e) => timer.Stop();
			window.Show();
			timer.Start();
		}
	}
}
