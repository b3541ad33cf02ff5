/*
 * Holds the general HUD settings as bindable properties, and each setter raises a change
 * notification carrying its property name. SetModel copies every value from a ConfigHudGeneral and
 * reads MinHudScaleRatio into MinScaleRatio. GetModel writes the values back into the passed model
 * and returns that same instance. The properties accept any value, and GetModel is the only place
 * a limit is applied, raising the stat gaps to minimums on save.
 */
using System;
using System.Collections.Generic;

namespace ZenreVex.Config
{
	public class ConfigHudGeneralViewModel : ConfigViewModelBase< ConfigHudGeneral >
	{
		private double _hudAreaGapX;
		private double _hudAreaGapY;
		private bool _hideHudIfFolded;
		private bool _isHudLocked;
		private bool _customGapBetweenStats;
		private double _gapBetweenStatsX;
		private double _gapBetweenStatsY;
		private bool _hideHudIfHeroFolded;
		private bool _enableHudScaling;
		private bool _enableHudBasedOnConvertedHh;
		private bool _updateHudOnlyOnHerosAction;
		private double _minScaleRatio;
		private bool _showLastShowdown;

		public ConfigHudGeneralViewModel( ConfigHudGeneral model, bool setModel = true, object parent = null ) : base( model, setModel, parent )
		{
		}

		/// <summary>
		/// A plain auto-property with no change notification, and neither SetModel nor GetModel
		/// fills it, so replacing the list later is not announced to bindings.
		/// </summary>
		public List< double > AvailableMinScaleRatios
		{
			get;
			set;
		}

		public double HudAreaGapX
		{
			get { return _hudAreaGapX; }
			set
			{
				_hudAreaGapX = value;
				RaisePropertyChanged( "HudAreaGapX" );
			}
		}

		public double HudAreaGapY
		{
			get { return _hudAreaGapY; }
			set
			{
				_hudAreaGapY = value;
				RaisePropertyChanged( "HudAreaGapY" );
			}
		}

		public bool HideHudIfFolded
		{
			get { return _hideHudIfFolded; }
			set
			{
				_hideHudIfFolded = value;
				RaisePropertyChanged( "HideHudIfFolded" );
			}
		}

		public bool IsHudLocked
		{
			get { return _isHudLocked; }
			set
			{
				_isHudLocked = value;
				RaisePropertyChanged( "IsHudLocked" );
			}
		}

		public bool CustomGapBetweenStats
		{
			get { return _customGapBetweenStats; }
			set
			{
				_customGapBetweenStats = value;
				RaisePropertyChanged( "CustomGapBetweenStats" );
			}
		}

		public double GapBetweenStatsX
		{
			get { return _gapBetweenStatsX; }
			set
			{
				_gapBetweenStatsX = value;
				RaisePropertyChanged( "GapBetweenStatsX" );
			}
		}

		public double GapBetweenStatsY
		{
			get { return _gapBetweenStatsY; }
			set
			{
				_gapBetweenStatsY = value;
				RaisePropertyChanged( "GapBetweenStatsY" );
			}
		}

		public bool HideHudIfHeroFolded
		{
			get { return _hideHudIfHeroFolded; }
			set
			{
				_hideHudIfHeroFolded = value;
				RaisePropertyChanged( "HideHudIfHeroFolded" );
			}
		}

		public bool EnableHudScaling
		{
			get { return _enableHudScaling; }
			set
			{
				_enableHudScaling = value;
				RaisePropertyChanged( "EnableHudScaling" );
			}
		}

		public bool EnableHudBasedOnConvertedHh
		{
			get { return _enableHudBasedOnConvertedHh; }
			set
			{
				_enableHudBasedOnConvertedHh = value;
				RaisePropertyChanged( "EnableHudBasedOnConvertedHh" );
			}
		}

		public bool UpdateHudOnlyOnHerosAction
		{
			get { return _updateHudOnlyOnHerosAction; }
			set
			{
				_updateHudOnlyOnHerosAction = value;
				RaisePropertyChanged( "UpdateHudOnlyOnHerosAction" );
			}
		}

		/// <summary>
		/// The model stores this value as MinHudScaleRatio; SetModel and GetModel map between the
		/// two names.
		/// </summary>
		public double MinScaleRatio
		{
			get { return _minScaleRatio; }
			set
			{
				_minScaleRatio = value;
				RaisePropertyChanged( "MinScaleRatio" );
			}
		}

		public bool ShowLastShowdown
		{
			get { return _showLastShowdown; }
			set
			{
				_showLastShowdown = value;
				RaisePropertyChanged( "ShowLastShowdown" );
			}
		}

		public override void SetModel( ConfigHudGeneral model )
		{
			HudAreaGapX = model.HudAreaGapX;
			HudAreaGapY = model.HudAreaGapY;
			HideHudIfFolded = model.HideHudIfFolded;
			IsHudLocked = model.IsHudLocked;
			GapBetweenStatsX = model.GapBetweenStatsX;
			GapBetweenStatsY = model.GapBetweenStatsY;
			// This is assigned after both gap values, so anything reacting to its notification
			// already sees the loaded X and Y gaps.
			CustomGapBetweenStats = model.CustomGapBetweenStats;
			HideHudIfHeroFolded = model.HideHudIfHeroFolded;
			EnableHudScaling = model.EnableHudScaling;
			EnableHudBasedOnConvertedHh = model.EnableHudBasedOnConvertedHh;
			UpdateHudOnlyOnHerosAction = model.UpdateHudOnlyOnHerosAction;
			MinScaleRatio = model.MinHudScaleRatio;
			ShowLastShowdown = model.ShowLastShowdown;
		}

		public override ConfigHudGeneral GetModel( ConfigHudGeneral model )
		{
			model.HudAreaGapX = HudAreaGapX;
			model.HudAreaGapY = HudAreaGapY;
			model.HideHudIfFolded = HideHudIfFolded;
			model.IsHudLocked = IsHudLocked;
			model.CustomGapBetweenStats = CustomGapBetweenStats;
			// The gaps are clamped on save: a Y gap of 0 becomes 3, an X gap of 0.5 becomes 1, and
			// 4 stays 4. The view model keeps the unclamped number, so the field and the saved
			// model can differ until SetModel runs again.
			model.GapBetweenStatsY = Math.Max( GapBetweenStatsY, 3 );
			model.GapBetweenStatsX = Math.Max( GapBetweenStatsX, 1 );
			model.HideHudIfHeroFolded = HideHudIfHeroFolded;
			model.EnableHudScaling = EnableHudScaling;
			model.EnableHudBasedOnConvertedHh = EnableHudBasedOnConvertedHh;
			model.UpdateHudOnlyOnHerosAction = UpdateHudOnlyOnHerosAction;
			// The value is saved unchanged, with no check against AvailableMinScaleRatios.
			model.MinHudScaleRatio = MinScaleRatio;
			model.ShowLastShowdown = ShowLastShowdown;

			return model;
		}
	}
}
