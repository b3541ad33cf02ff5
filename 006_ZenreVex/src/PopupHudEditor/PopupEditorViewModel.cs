/*
 * Edits pop-up profiles and previews them as the statistics pop-up of the most active player.
 * Preview builds a popup from a CloneByProto copy of the root model. It passes that popup, in a
 * new PopupProfile with the current profile Id, through a context flagged as an editor preview.
 * Selecting a profile stores its Id in the editor configuration for the parameterless constructor.
 */
namespace ZenreVex.PopupHudEditor
{
	using System.Linq;
	using global::Common;
	using Database;
	using ZenreVex.Common;
	using ZenreVex.DataView;
	using ZenreVex.Model;
	using ZenreVex.Telemetry;
	using Telemetry;

	public class PopupEditorViewModel : EditorViewModel<PopupProfile>
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PopupEditorViewModel(PopupProfile popupProfile) : base(popupProfile)
		{
		}

		/// <summary>
		/// Opens on the pop-up profile last edited, else on the first one.
		/// </summary>
		public PopupEditorViewModel() : this(GetProfileOrFirst(ConfigPopupHudEditor.I.LastSelectedPopupProfileId))
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void PreviewExecute()
		{
			// Without any player there is nothing to show, so preview does nothing.
			var p = PlayersRepository.GetMostActivePlayer();
			if (p == null)
				return;

			Popup popup = RootPopup.GetModel(RootPopup.Model.CloneByProto());
			if (!Telemetric.TrackedOneTimeEvents.Contains(TeleEvents.CustomFilterShownInEditorPreview)
				&& popup.GetAllFilterContainers().Select(x => MultyEntityExtensions.GetFilter(x.FilterId)).NotNull().Where(x => !x.IsBase).Any())
			{
				Telemetric.TrackEventOnce(TeleEvents.CustomFilterShownInEditorPreview);
			}

			StatisticsPopupService.ShowMainPopup(p.Player.Nickname, p.Player.Room, null, new StatisticsViewContext { IsEditorsPreview = true, PopupProfile = new PopupProfile { Popup = popup, Id = Profile.Id } }, null, null, true);
		}

		/// <summary>
		/// Enabled only while a root popup exists and the repository holds at least one player.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool PreviewCanExecute() => RootPopup != null && PlayersRepository.PlayersCount > 0;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void OnSelectedProfileChanged(PopupProfile obj)
		{
			// The base class is notified even for null. Only a non-null, changed Id is written and
			// saved.
			base.OnSelectedProfileChanged(obj);
			if (obj == null || ConfigPopupHudEditor.I.LastSelectedPopupProfileId == obj.Id)
				return;

			ConfigPopupHudEditor.I.LastSelectedPopupProfileId = obj.Id;
			ConfigPopupHudEditor.I.Save();
		}
	}
}
