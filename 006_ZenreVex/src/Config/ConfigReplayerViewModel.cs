/*
 * Editable view-model mirror of ConfigReplayer, covering five replayer flags and the auto-play
 * interval. SetModel pulls each value from a model into a property that raises change
 * notification. GetModel copies them back into the given model and returns it, so the model
 * changes only when GetModel runs.
 */
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
	public class ConfigReplayerViewModel : ConfigViewModelBase<ConfigReplayer>
	{
		public ConfigReplayerViewModel(ConfigReplayer model, bool setModel = true, object parent = null) :
			base(model, setModel, parent)
		{

		}

		/// <summary>
		/// Assigning through the properties rather than the backing fields raises a PropertyChanged
		/// event for each of the six values.
		/// </summary>
		public override void SetModel(ConfigReplayer model)
		{
			ShowOpponentsCards = model.ShowOpponentsCards;
			ShowBbsInsteadOfAmounts = model.ShowBbsInsteadOfAmounts;
			ShowHerosCards = model.ShowHerosCards;
			AutoPlayActionIntervalMs = model.AutoPlayActionIntervalMs;
			SynscronizeHUDWithRealGame = model.SynscronizeHUDWithRealGame;
			ReplayerAlwaysOnTop = model.ReplayerAlwaysOnTop;
		}

		/// <summary>
		/// Writes all six values over the passed instance. ConfigReplayer members not listed here
		/// keep their current values.
		/// </summary>
		public override ConfigReplayer GetModel(ConfigReplayer model)
		{
			model.ShowOpponentsCards = ShowOpponentsCards;
			model.ShowBbsInsteadOfAmounts = ShowBbsInsteadOfAmounts;
			model.ShowHerosCards = ShowHerosCards;
			model.AutoPlayActionIntervalMs = AutoPlayActionIntervalMs;
			model.SynscronizeHUDWithRealGame = SynscronizeHUDWithRealGame;
			model.ReplayerAlwaysOnTop = ReplayerAlwaysOnTop;
			return model;
		}

		private bool showOpponentsCards;
		public bool ShowOpponentsCards
		{
			get { return showOpponentsCards; }
			set
			{
				showOpponentsCards = value;
				RaisePropertyChanged(nameof(ShowOpponentsCards));
			}
		}

		private bool showHerosCards;
		public bool ShowHerosCards
		{
			get { return showHerosCards; }
			set
			{
				showHerosCards = value;
				RaisePropertyChanged(nameof(ShowHerosCards));
			}
		}
		private bool showBbsInsteadOfAmounts;
		public bool ShowBbsInsteadOfAmounts
		{
			get { return showBbsInsteadOfAmounts; }
			set
			{
				showBbsInsteadOfAmounts = value;
				RaisePropertyChanged(nameof(ShowBbsInsteadOfAmounts));
			}
		}

		/// <summary>
		/// No range is enforced, so a zero or negative interval reaches the model unchanged.
		/// </summary>
		private int autoPlayActionIntervalMs;
		public int AutoPlayActionIntervalMs
		{
			get { return autoPlayActionIntervalMs; }
			set
			{
				autoPlayActionIntervalMs = value;
				RaisePropertyChanged(nameof(AutoPlayActionIntervalMs));
			}
		}

		private bool synscronizeHUDWithRealGame;
		public bool SynscronizeHUDWithRealGame
		{
			get { return synscronizeHUDWithRealGame; }
			set
			{
				synscronizeHUDWithRealGame = value;
				RaisePropertyChanged(nameof(SynscronizeHUDWithRealGame));
			}
		}

		private bool replayerAlwaysOnTop;
		public bool ReplayerAlwaysOnTop
		{
			get { return replayerAlwaysOnTop; }
			set
			{
				replayerAlwaysOnTop = value;
				RaisePropertyChanged(nameof(ReplayerAlwaysOnTop));
			}
		}
	}
}
