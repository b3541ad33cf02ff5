/*
 * Shows one player's notes icon: whether notes exist, how many hands are waiting to be checked,
 * and the player's colour marker. The constructor reads all three once from the shared services,
 * then subscribes to aggregator events so each value is refreshed when it changes elsewhere. The
 * handlers ignore events for other players by comparing keys. ShowLastHands marks the player's
 * hands as checked through the same unchecked-hands service, so the cleared count comes back
 * through the count-changed event rather than being set here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	public class NotesIconManualViewModel : ObservableObject
	{
		StatisticsViewContext context;
		IUncheckedHandsService uncheckedHandsService;
		LastHandsProvider lastHandsProvider;
		public PlayerAliasKey PlayerAliasKey;
		public readonly GameTypeOption GameType;
		ConfigNotesIcon config;
		bool hasNotes;
		bool hasHandsToCheck;
		int handsToCheckCount;
		string background;
		Brush notesMarkerColor;

		/// <summary>
		/// The notes icon of a player: whether he has notes and hands to check, coloured by the
		/// marker the user set; it follows changes of all three.
		/// </summary>
		public NotesIconManualViewModel(PlayerAliasKey playerAliasKey, GameTypeOption gameType, StatisticsViewContext context)
		{
			PlayerAliasKey = playerAliasKey;
			GameType = gameType;
			this.context = context;
			config = ConfigNotesIcon.I;
			uncheckedHandsService = Workflow.Get<IUncheckedHandsService>();
			// The cast to the concrete LastHandsProvider throws if a different ILastHandsProvider
			// implementation is registered.
			lastHandsProvider = (LastHandsProvider)Workflow.Get<ILastHandsProvider>();

			// Notes that contain only stat notes do not light the icon.
			HasNotes = !PlayerAliasNotesProvider.GetNotes(playerAliasKey).IsEmptyExceptStatNotes();
			SetHandsToCheck(uncheckedHandsService.GetUncheckedHandsCount(playerAliasKey));
			// When the user has set no marker, Background becomes null and the marker colour falls
			// back to DimGray.
			Background = Workflow.Get<IColorMarkersProvider>().GetMarkerSetByUser(playerAliasKey)?.Color;

			// These subscriptions are the only way the icon tracks later changes to marker, hand
			// count and notes.
			Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Subscribe(OnColorMarkerChanged);
			Workflow.EventAggregator.GetEvent<UncheckedHandsCountChanged>().Subscribe(OnUncheckedHandsCountChanged);
			Workflow.EventAggregator.GetEvent<PlayerNotesSaved>().Subscribe(OnPlayerNotesChanged);
		}
		public StatisticsViewContext Context
		{
			get { return context; }
			set { context = value; }
		}
		public ConfigNotesIcon Config
		{
			get { return config; }
			set { config = value; }
		}
		public bool HasNotes
		{
			get { return hasNotes; }
			set
			{
				hasNotes = value;
				RaisePropertyChanged(nameof(HasNotes));
			}
		}
		public bool HasHandsToCheck
		{
			get { return hasHandsToCheck; }
			set
			{
				hasHandsToCheck = value;
				RaisePropertyChanged(nameof(HasHandsToCheck));
			}
		}
		public int HandsToCheckCount
		{
			get { return handsToCheckCount; }
			set
			{
				handsToCheckCount = value;
				RaisePropertyChanged(nameof(HandsToCheckCount));
			}
		}
		public string Background
		{
			get { return background; }
			set
			{
				background = value;
				// NotesMarkerColor is updated before Background is announced, so a listener
				// reacting to Background already sees the matching contrast brush.
				NotesMarkerColor = value != null ? value.ToContrastBrush() : Brushes.DimGray;
				RaisePropertyChanged(nameof(Background));
			}
		}
		public Brush NotesMarkerColor
		{
			get { return notesMarkerColor; }
			set
			{
				notesMarkerColor = value;
				RaisePropertyChanged(nameof(NotesMarkerColor));
			}
		}
		void SetHandsToCheck(int count)
		{
			HandsToCheckCount = count;
			// A count of zero or less hides the hands-to-check indicator while still storing the
			// count.
			HasHandsToCheck = count > 0;
		}
		public void ShowLastHands()
		{
			// int.MaxValue asks for every known-card hand; a null or empty result returns early,
			// so nothing is marked checked.
			IEnumerable<Hand> hands = lastHandsProvider.GetLastHandsKnownCards(PlayerAliasKey, int.MaxValue);
			if (hands is null)
				return;
			if (!hands.Any())
				return;
			// The service then publishes a count of 0 for this key, which reaches
			// OnUncheckedHandsCountChanged and clears this icon.
			uncheckedHandsService.SetAllHandsChecked(PlayerAliasKey);
		}
		void OnColorMarkerChanged(ColorMarkerChangedEventArgs args)
		{
			if (args.PlayerAliasKey.Equals(PlayerAliasKey))
			{
				Background = args.ColorMarker.Color;
			}
		}
		void OnUncheckedHandsCountChanged(UncheckedHandsCountChangedEventArgs args)
		{
			if (args.Player.Equals(PlayerAliasKey))
			{
				SetHandsToCheck(args.UncheckedHandsCount);
			}
		}
		void OnPlayerNotesChanged(PlayerNotes notes)
		{
			// Notes saved for another player keep the current value, but the setter still raises a
			// change notification.
			HasNotes = notes.PlayerAliasKey.Equals(PlayerAliasKey) ? !notes.IsEmptyExceptStatNotes() : HasNotes;
		}
		public IEnumerable<NoteGroup> GetNoteGroups()
		{
			// Every popup of the context's profiles contributes its distinct notes containers,
			// flattened into one sequence of their note groups.
			return Context.GetPopupsFromProfiles().SelectMany(x => x.GetAllNotesContainersDistinct()).Select(x => x.NoteGroup);
		}
	}
}
