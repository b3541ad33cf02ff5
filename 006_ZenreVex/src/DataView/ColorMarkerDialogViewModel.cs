/*
 * Holds the colour-marker choice for one player in a dialog. The constructor reads the player's
 * current marker from the IColorMarkersProvider registered in Workflow and the configured marker
 * list. Each assignment to ColorMarker raises PropertyChanged, which the class's own handler
 * passes on to ColorMarkerChanged subscribers. When the parent window closes, the choice is
 * written back to the provider only when it differs from the starting marker.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class ColorMarkerDialogViewModel : ObservableObject, IParentWindowClosingObserver
	{
		#region Fields
		private PlayerAliasKey player;
		private GameTypeOption gameType;
		
		private IColorMarkersProvider colorMarkersProvider;
		private ColorMarker initialColorMarker;
		
		private Action<ColorMarker> colorMarkerChanged;
		private ColorMarker colorMarker;
		private List<ColorMarker> availableColorMarkers;
		#endregion

		/// <summary>
		/// The player's colour marker to choose among the configured ones, starting from the one
		/// the user set before (none: no marker).
		/// </summary>
		public ColorMarkerDialogViewModel(PlayerAliasKey player, GameTypeOption gameType, StatisticsViewContext context)
		{
			this.player = player;
			this.gameType = gameType;
			this.colorMarkersProvider = Workflow.Get<IColorMarkersProvider>();
			// This value may be null, which the closing check handles. It is kept apart from
			// colorMarker so that closing can tell whether the user changed anything.
			this.initialColorMarker = this.colorMarkersProvider.GetMarkerSetByUser(player);
			this.availableColorMarkers = ConfigColorMarkers.I.ColorMarkers;
			this.colorMarker = this.initialColorMarker;
			// Listening to its own PropertyChanged is the only path from the ColorMarker setter to
			// the colorMarkerChanged callbacks.
			this.PropertyChanged += this.ViewModel_PropertyChanged;
		}

		#region Properties
		public PlayerAliasKey Player
		{
			get
			{
				return this.player;
			}
			set
			{
				this.player = value;
			}
		}

		public GameTypeOption GameType
		{
			get
			{
				return this.gameType;
			}
			set
			{
				this.gameType = value;
			}
		}

		public event Action<ColorMarker> ColorMarkerChanged
		{
			add
			{
				this.colorMarkerChanged += value;
			}
			remove
			{
				this.colorMarkerChanged -= value;
			}
		}

		public ColorMarker ColorMarker
		{
			get
			{
				return this.colorMarker;
			}
			set
			{
				this.colorMarker = value;
				// The event is raised on every assignment, even when the same marker is set again,
				// so subscribers may be called with an unchanged value.
				this.RaisePropertyChanged("ColorMarker");
			}
		}
		
		public List<ColorMarker> AvailableColorMarkers
		{
			get
			{
				return this.availableColorMarkers;
			}
			set
			{
				this.availableColorMarkers = value;
			}
		}
		#endregion
	
		#region Methods
		#region IParentWindowClosingObserver
		public void OnParentWindowClosing()
		{
			// Markers are compared by Id, not by reference. If the start is X and the choice is X,
			// nothing is saved. If the start is null and the choice is Y, Y is saved. If the
			// choice is null, SetMarker is never called.
			if (this.initialColorMarker != null)
			{
				if (this.ColorMarker != null && !this.initialColorMarker.Id.Equals(this.ColorMarker.Id))
					this.colorMarkersProvider.SetMarker(this.Player, this.ColorMarker); 
			}
			else if (this.ColorMarker != null)
				this.colorMarkersProvider.SetMarker(this.Player, this.ColorMarker);			
		}
		#endregion
		#endregion

		#region EventHandlers
		private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ColorMarker")
			{
				if(this.colorMarkerChanged != null)
					this.colorMarkerChanged(this.ColorMarker);
			}
		}
		#endregion
	}
}
