/*
 * Edits HUD profiles and previews them in the hand replayer. Preview picks a sample hand, builds a
 * popup from a CloneByProto copy of the root model, and passes it to the replayer inside a new
 * HudProfile carrying the current profile Id. Selecting a profile stores its Id in the editor
 * configuration, which the parameterless constructor reads back.
 */
namespace ZenreVex.PopupHudEditor
{
	using System;
	using System.Linq;
	using global::Common;
	using Database;
	using ZenreVex.Common;
	using ZenreVex.Database;
	using ZenreVex.DataView;
	using ZenreVex.Model;
	using ZenreVex.ParseAndProcess;
	using ZenreVex.Poker;
	using ZenreVex.Replayer;
	using ZenreVex.Telemetry;
	using Telemetry;

	public class HudEditorViewModel : EditorViewModel<HudProfile>
	{
		private bool isBusy;

		/// <summary>
		/// Opens on the HUD profile last edited, else on the first one.
		/// </summary>
		public HudEditorViewModel() : base(GetProfileOrFirst(ConfigPopupHudEditor.I.LastSelectedHudProfileId))
		{
		}

		/// <summary>
		/// Preview needs a root popup to clone, and is blocked while isBusy is set.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool PreviewCanExecute() => RootPopup != null && !isBusy;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void PreviewExecute()
		{
			LogSessions.UserActions.LogMessage("User pressed PREVIEW in hud editor");

			Hand hand = null;
			if (!string.IsNullOrWhiteSpace(ConfigPopupHudEditor.I.PreviewedHandHistory))
			{
				hand = Hand.FromHandHistory(ConfigPopupHudEditor.I.PreviewedHandHistory);
			}
			// Reached when no history is stored or it yields no hand. Prefers the first hand with
			// a showdown, and queries again for any hand only if none has one.
			if (hand == null)
			{
				hand = DatabaseService.GetHandsWithIdGreaterThan(0).CatchExceptions().FirstOrDefault(y => y.HasShowDown) ?? DatabaseService.GetHandsWithIdGreaterThan(0).CatchExceptions().FirstOrDefault();
			}
			if (hand == null)
				return;

			try
			{
				Popup popup = RootPopup.GetModel(RootPopup.Model.CloneByProto());
				// The Contains check skips scanning filters once the event is tracked. The event
				// fires only when a referenced filter exists and is not a base one.
				if (!Telemetric.TrackedOneTimeEvents.Contains(TeleEvents.CustomFilterShownInEditorPreview)
					&& popup.GetAllFilterContainers().Select(x => MultyEntityExtensions.GetFilter(x.FilterId)).NotNull().Where(x => !x.IsBase).Any())
				{
					Telemetric.TrackEventOnce(TeleEvents.CustomFilterShownInEditorPreview);
				}
				var otherArgs = ReplayerViewProps.Create(new HandViewProps { Hand = hand }).HudProfile(new HudProfile { Popup = popup, Id = Profile.Id }).EditorsPreview(true).Build();
				ReplayerService.ShowReplayer(otherArgs);
			}
			catch (Exception e)
			{
				LogSessions.Editor.LogExceptionUnique("in HudEditor.PreviewExecute", e);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void OnSelectedProfileChanged(HudProfile obj)
		{
			// A null selection is ignored without notifying the base class, unlike in the pop-up
			// editor.
			if (obj == null)
				return;

			base.OnSelectedProfileChanged(obj);
			if (ConfigPopupHudEditor.I.LastSelectedHudProfileId == obj.Id)
				return;

			ConfigPopupHudEditor.I.LastSelectedHudProfileId = obj.Id;
			ConfigPopupHudEditor.I.Save();
		}
	}
}
