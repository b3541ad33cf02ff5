/*
 * Shows a player's recent hands in a list, filtered by a minimum pot size and optionally limited
 * to hands with known cards. The constructor stores its inputs, builds the XAML tree and sets the
 * checkbox from the saved notes-icon setting, then builds the list. Each checkbox handler saves
 * the new setting and rebuilds the list. Every rebuild asks ILastHandsProvider for the hands again
 * rather than filtering a cached list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView.HandList;
using ZenreVex.Import;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Interaction logic for LastHandsDialogView.xaml
	/// </summary>
	public partial class LastHandsDialogView : UserControl
	{
		#region Fields
		private PlayerAliasKey player;
		private int maxHandsCount;
		private List<NoteGroup> noteGroups;
		#endregion

		#region Constructor
		public LastHandsDialogView(PlayerAliasKey player, int maxHandsCount, List<NoteGroup> noteGroups)
		{
			this.Player = player;
			this.MaxHandsCount = maxHandsCount;
			this.NoteGroups = noteGroups;

			// Named XAML elements such as CheckBoxShowdownsOnly and ContentControlHandList are
			// only assigned inside InitializeComponent, so they must not be touched before this
			// call.
			this.InitializeComponent();
			
			this.CheckBoxShowdownsOnly.IsChecked = ConfigNotesIcon.I.ToShowOnlyWithShowdown;

			// Setting IsChecked may or may not raise a Checked event. The explicit call builds the
			// list either way.
			this.CheckBoxShowdownsOnly_Checked(ConfigNotesIcon.I.ToShowOnlyWithShowdown);
		}
		#endregion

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

		public int MaxHandsCount
		{
			get
			{
				return this.maxHandsCount;
			}
			set
			{
				this.maxHandsCount = value;
			}
		}

		public List<NoteGroup> NoteGroups
		{
			get
			{
				return this.noteGroups;
			}
			set
			{
				this.noteGroups = value;
			}
		}
		#endregion

		#region EventHandlers
		private void CheckBoxShowdownsOnly_Checked(object sender, RoutedEventArgs e)
		{
			ConfigNotesIcon.I.ToShowOnlyWithShowdown = true;

			ConfigNotesIcon.I.Save();

			this.CheckBoxShowdownsOnly_Checked(true);
		}

		private void CheckBoxShowdownsOnly_Unchecked(object sender, RoutedEventArgs e)
		{
			ConfigNotesIcon.I.ToShowOnlyWithShowdown = false;

			ConfigNotesIcon.I.Save();

			this.CheckBoxShowdownsOnly_Checked(false);
		}
		#endregion

		#region Methods
		private void CheckBoxShowdownsOnly_Checked(bool checkBoxShowdownsOnlyIsChecked)
		{
			ILastHandsProvider lastHandsProvider = Workflow.Get<ILastHandsProvider>();			
			
			// The provider is asked for MaxHandsCount hands and the pot filter runs afterwards.
			// For example, with a count of 10, a minimum of 5 BB and 3 hands under 5 BB, only 7
			// rows show, and the dropped hands are not replaced.
			this.ContentControlHandList.Content = HandListView.Create((checkBoxShowdownsOnlyIsChecked ? lastHandsProvider.GetLastHandsKnownCards(this.Player, this.MaxHandsCount).Where(x => x.FinalPotSizeInBB >= ConfigNotesIcon.I.MinPotSizeToShowInBB) : lastHandsProvider.GetLastHands(this.Player, this.MaxHandsCount).Where(x => x.FinalPotSizeInBB >= ConfigNotesIcon.I.MinPotSizeToShowInBB)).Select(y => this.GetHandViewProps(y)).ToList()).RestrictHeight();
		}

		/// <summary>
		/// The player is passed as its single player. For an alias, it is also passed through a
		/// PlayerAliasKeyFocusedPlayerProvider; otherwise the second Player call receives null.
		/// </summary>
		private HandViewProps GetHandViewProps(ParseAndProcess.Hand hand)
		{
			return HandViewProps.Create(hand)
				.Player(this.Player.SinglePlayer)
				.Player(this.Player.IsAlias ? new PlayerAliasKeyFocusedPlayerProvider(this.Player) : null)
				.NoteGroups(this.NoteGroups)
				.Build();
		}
		#endregion
	}
}
