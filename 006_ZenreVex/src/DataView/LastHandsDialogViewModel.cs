/*
 * Holds the showdowns-only flag and the current hand list view for binding. ShowdownsOnly notifies
 * only on a real change, while HandListView notifies on every assignment.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
	public class LastHandsDialogViewModel : ObservableObject
	{
		#region Fields
		private bool showdownsOnly;
		
		private HandListView handListView;
		#endregion

		#region Properties
		public bool ShowdownsOnly
		{
			get
			{
				return this.showdownsOnly;
			}
			set
			{
				// Comparing before assigning means setting true twice raises a single
				// notification.
				bool hasChanged = value != this.showdownsOnly;
				this.showdownsOnly = value;
				if (hasChanged)
					this.RaisePropertyChanged("ShowdownsOnly");
			}
		}

		public HandListView HandListView
		{
			get
			{
				return this.handListView;
			}
			set
			{
				this.handListView = value;
				this.RaisePropertyChanged("HandListView");
			}
		}
		#endregion

		#region EventHandlers
		/// <summary>
		/// Copies the flag into ConfigNotesIcon and saves it, which is the same setting the
		/// LastHandsDialogView checkbox reads and writes.
		/// </summary>
		private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ShowdownsOnly")
			{
				ConfigNotesIcon.I.ToShowOnlyWithShowdown = this.ShowdownsOnly;
				ConfigNotesIcon.I.Save();
			}
		}
		#endregion
	}
}
