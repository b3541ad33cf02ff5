/*
 * Holds the editable preflop diagram settings between a ConfigPreflopDiagram model and the
 * settings views. SetModel copies each model value into a property whose setter raises
 * PropertyChanged. It also wraps the raise and call colour-range lists and the action-profit
 * groups in new list view models. GetModel writes the values back into a given model and returns
 * it. Replacing a list raises PropertyChanged under that list's name, which listeners use to hook
 * the new list. IsPreviewInDoubleMode is the one property that is neither read from nor written to
 * the model.
 */
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Config
{
	public class ConfigPreflopDiagramViewModel : ConfigViewModelBase<ConfigPreflopDiagram>
	{
		private bool displayAlternativeRangeInHUD;
		private bool displayAlternativeRangeInPopups;
		private bool displayAlternativeRangeInStatInfo;
		private bool separateAlternativeRangeInStatInfo;
		private ListViewModel<ColorRange, ColorRangeViewModel> raiseColorRanges;
		private ListViewModel<ColorRange, ColorRangeViewModel> callColorRanges;
		private bool isPreviewInDoubleMode;
		private PreflopRangeGroupsListViewModel actionProfitRanges;
		private bool excludeIfFacedRaiseOrBetInRangeResearch;
		private bool excludeIfFacedRaiseOrBetInHudPopups;

		public ConfigPreflopDiagramViewModel(ConfigPreflopDiagram model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		/// <summary>
		/// Each of the nine assignments goes through a setter and raises its own notification. Each
		/// list is a new object, so listeners holding the old lists must re-hook on those
		/// notifications.
		/// </summary>
		public override void SetModel(ConfigPreflopDiagram model)
		{
			DisplayAlternativeRangeInHUD = model.DisplayAlternativeRangeInHUD;
			DisplayAlternativeRangeInPopups = model.DisplayAlternativeRangeInPopups;
			DisplayAlternativeRangeInStatInfo = model.DisplayAlternativeRangeInStatInfo;
			SeparateAlternativeRangeInStatInfo = model.SeparateAlternativeRangeInStatInfo;
			// Each range list gets its own new UndoRedoManager, so raise and call histories are
			// kept apart. Both histories start empty after every SetModel.
			RaiseColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel> (model.RaiseColorRanges, new UndoRedoManager());
			CallColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(model.CallColorRanges, new UndoRedoManager());
			ActionProfitRanges = new PreflopRangeGroupsListViewModel(model.ActionProfitRanges);
			ExcludeIfFacedRaiseOrBetInHudPopups = model.ExcludeIfFacedRaiseOrBetInHudPopups;
			ExcludeIfFacedRaiseOrBetInRangeResearch = model.ExcludeIfFacedRaiseOrBetInRangeResearch;
		}

		/// <summary>
		/// Fills the given instance in place and returns that same instance. The three lists are
		/// rebuilt from their view models.
		/// </summary>
		public override ConfigPreflopDiagram GetModel(ConfigPreflopDiagram model)
		{
			model.DisplayAlternativeRangeInHUD = DisplayAlternativeRangeInHUD;
			model.DisplayAlternativeRangeInPopups = DisplayAlternativeRangeInPopups;
			model.DisplayAlternativeRangeInStatInfo = DisplayAlternativeRangeInStatInfo;
			model.SeparateAlternativeRangeInStatInfo = SeparateAlternativeRangeInStatInfo;
			model.RaiseColorRanges = RaiseColorRanges.GetModel();
			model.CallColorRanges = CallColorRanges.GetModel();
			model.ActionProfitRanges = ActionProfitRanges.GetModel();
			model.ExcludeIfFacedRaiseOrBetInRangeResearch = ExcludeIfFacedRaiseOrBetInRangeResearch;
			model.ExcludeIfFacedRaiseOrBetInHudPopups = ExcludeIfFacedRaiseOrBetInHudPopups;

			return model;
		}
		

		/// <summary>
		/// This setter and all the others below notify without comparing old and new values, so
		/// assigning an unchanged value still raises PropertyChanged.
		/// </summary>
		public bool DisplayAlternativeRangeInHUD
		{
			get { return displayAlternativeRangeInHUD; }
			set
			{
				displayAlternativeRangeInHUD = value;
				RaisePropertyChanged(nameof(DisplayAlternativeRangeInHUD));
			}
		}

		public bool DisplayAlternativeRangeInPopups
		{
			get { return displayAlternativeRangeInPopups; }
			set
			{
				displayAlternativeRangeInPopups = value;
				RaisePropertyChanged(nameof(DisplayAlternativeRangeInPopups));
			}
		}

		public bool DisplayAlternativeRangeInStatInfo
		{
			get { return displayAlternativeRangeInStatInfo; }
			set
			{
				displayAlternativeRangeInStatInfo = value;
				RaisePropertyChanged(nameof(DisplayAlternativeRangeInStatInfo));
			}
		}

		public bool SeparateAlternativeRangeInStatInfo
		{
			get { return separateAlternativeRangeInStatInfo; }
			set
			{
				separateAlternativeRangeInStatInfo = value;
				RaisePropertyChanged(nameof(SeparateAlternativeRangeInStatInfo));
			}
		}

		public ListViewModel<ColorRange, ColorRangeViewModel> RaiseColorRanges
		{
			get { return raiseColorRanges; }
			set
			{
				raiseColorRanges = value;
				RaisePropertyChanged(nameof(RaiseColorRanges));
			}
		}

		public ListViewModel<ColorRange, ColorRangeViewModel> CallColorRanges
		{
			get { return callColorRanges; }
			set
			{
				callColorRanges = value;
				RaisePropertyChanged(nameof(CallColorRanges));
			}
		}

		/// <summary>
		/// This flag lives only in the view model. It is false on a new instance and keeps its
		/// value across SetModel calls.
		/// </summary>
		public bool IsPreviewInDoubleMode
		{
			get { return isPreviewInDoubleMode; }
			set
			{
				isPreviewInDoubleMode = value;
				RaisePropertyChanged(nameof(IsPreviewInDoubleMode));
			}
		}

		/// <summary>
		/// This list is wrapped in a PreflopRangeGroupsListViewModel rather than the ListViewModel
		/// used for colour ranges, and has no undo manager.
		/// </summary>
		public PreflopRangeGroupsListViewModel ActionProfitRanges
		{
			get { return actionProfitRanges; }
			set
			{
				actionProfitRanges = value;
				RaisePropertyChanged(nameof(ActionProfitRanges));
			}
		}

		/// <summary>
		/// This setter and the next follow the same notify-on-every-set rule, written in a denser
		/// brace style.
		/// </summary>
		public bool ExcludeIfFacedRaiseOrBetInRangeResearch
		{
			get { return excludeIfFacedRaiseOrBetInRangeResearch; }
			set { excludeIfFacedRaiseOrBetInRangeResearch = value;
				RaisePropertyChanged(nameof(ExcludeIfFacedRaiseOrBetInRangeResearch));
			}
		}

		public bool ExcludeIfFacedRaiseOrBetInHudPopups
		{
			get { return excludeIfFacedRaiseOrBetInHudPopups; }
			set { excludeIfFacedRaiseOrBetInHudPopups = value;
				RaisePropertyChanged(nameof(ExcludeIfFacedRaiseOrBetInHudPopups));
			}
		}
	}
}
