/*
 * Holds a badge cell by badge id. SetModel copies the id and the popup assignment out of the
 * stored content, GetModel writes them back into a given content object, and the clone and edit
 * commands act on the badge with that id through MultiEntityCellContentHelper.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Editor view model of a cell that shows a badge, kept by the badge's id.
	/// </summary>
	public class BadgeCellContentViewModel : ViewModelBase<BadgeCellContent>, IMultiEntityContainer<Badge>, IMultiEntityCellContent, IHasCloneExecute, IHasCloneAndReplaceExecute, IHasEditExecute
	{
		private int entityId;
		/// <summary>
		/// This field and assignedPopupId are not exposed as properties; they only carry the popup
		/// assignment from SetModel to GetModel, so saving keeps it unchanged.
		/// </summary>
		private bool isPopupAssigned;
		private int assignedPopupId;

		public BadgeCellContentViewModel(BadgeCellContent model, bool setModel, object parent)
			: base(model, setModel, parent)
		{
		}

		public int EntityId
		{
			get { return entityId; }
			set
			{
				entityId = value;
				RaisePropertyChanged(nameof(EntityId));
			}
		}

		public override void SetModel(BadgeCellContent model)
		{
			EntityId = model.BadgeId;
			isPopupAssigned = model.IsPopupAssigned;
			assignedPopupId = model.AssignedPopupId;
		}

		public override BadgeCellContent GetModel(BadgeCellContent model)
		{
			model.BadgeId = EntityId;
			model.IsPopupAssigned = isPopupAssigned;
			model.AssignedPopupId = assignedPopupId;
			return model;
		}

		public object CloneExecute()
		{
			return new MultiEntityCellContentHelper<Badge>().CloneExecute(EntityId);
		}

		public object CloneAndReplaceExecute()
		{
			Badge newBadge = new MultiEntityCellContentHelper<Badge>().CloneExecute(EntityId);
			if (newBadge != null)
			{
				// Points this cell at the copy, so later edits change the copy and not the
				// original badge; when cloning gives null, the cell keeps its old id.
				EntityId = newBadge.Id;
			}
			return newBadge;
		}

		public void EditExecute()
		{
			new MultiEntityCellContentHelper<Badge>().EditExecute(EntityId);
		}

		public override string ToString()
		{
			// The badge is looked up by id on every call, so a badge that no longer exists prints
			// as not found.
			return "Badge:" + (EntityId.GetEntity<Badge>()?.Name ?? "not found");
		}
	}
}
