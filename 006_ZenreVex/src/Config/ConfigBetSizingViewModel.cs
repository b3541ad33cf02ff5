using System.Collections.Generic;
using ZenreVex.Model;

namespace ZenreVex.Config
{
	/// <summary>
	/// Edit copy of the bet-size categories; nothing reaches the stored settings until GetModel is
	/// called.
	/// </summary>
	public class ConfigBetSizingViewModel : ConfigViewModelBase<ConfigBetSizing>
	{
		private List<BetSizingOption> betSizingOptions;
		private bool doNotCalculateBetSizingStats;

		public ConfigBetSizingViewModel(ConfigBetSizing model, bool setModel = true, object parent = null) :
			base(model, setModel, parent)
		{
		}

		public List<BetSizingOption> BetSizingOptions
		{
			get { return betSizingOptions; }
			set
			{
				betSizingOptions = value;
				RaisePropertyChanged(() => BetSizingOptions);
			}
		}

		public bool DoNotCalculateBetSizingStats
		{
			get { return doNotCalculateBetSizingStats; }
			set
			{
				doNotCalculateBetSizingStats = value;
				RaisePropertyChanged(() => DoNotCalculateBetSizingStats);
			}
		}

		public override void SetModel(ConfigBetSizing model)
		{
			BetSizingOptions = new List<BetSizingOption>(model.BetSizingOptions);
			DoNotCalculateBetSizingStats = model.DoNotCalculateBetSizingStats;
		}

		public override ConfigBetSizing GetModel(ConfigBetSizing model)
		{
			model.BetSizingOptions = new List<BetSizingOption>(BetSizingOptions);
			model.DoNotCalculateBetSizingStats = DoNotCalculateBetSizingStats;
			return model;
		}
	}
}
