/*
 * Base view model for models that refer to a filter by id. SetModel loads the model's id through
 * FilterId into a Filter object, and GetModel writes that id back. Filters dropped onto the view
 * are taken in the same way. A newer copy replaces the held filter whenever a filter with the same
 * id is saved.
 */
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class FilterContainerViewModel<T> : ViewModelBase<T>, IDropReceiver<Filter>, IFilterContainer where T : IFilterContainer
	{
		#region Private Members

		private readonly UndoRedoManager undoRedoManager;

		private Filter filter;

		#endregion

		#region Public Properties

		public Filter Filter
		{
			get { return filter; }
			set
			{
				filter = value;
				RaisePropertyChanged("Filter");
			}
		}

		public int FilterId
		{
			// Returns 0 when no filter is set, and GetModel stores that same 0.
			get => this.Filter?.Id ?? 0;
			set
			{
				this.Filter = value.GetFilter();
				this.RaisePropertyChanged(nameof(this.FilterId));
			}
		} 

		#endregion

		#region Protected Constructors

		protected FilterContainerViewModel(T model, UndoRedoManager undoRedoManager, object parent) :
			base(model, true, parent)
		{
			this.undoRedoManager = undoRedoManager;

			// Replaces Filter only when the saved filter's id matches the current one, so the
			// shown filter follows saved edits.
			EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(x =>
			{
				if (x.Id == this.FilterId)
				{
					this.Filter = x;
				}
			});
		}

		#endregion

		#region Public Methods

		public override void SetModel(T model)
		{
			FilterId = model.FilterId;
		}

		public override T GetModel(T model)
		{
			var filterId = Filter?.Id ?? 0;
			model.FilterId = filterId;
			return model;
		}

		public bool OnDragOver(Filter obj)
		{
			// Every dropped filter is accepted.
			return true;
		}

		public void Receive(Filter filter)
		{
			this.FilterId = filter.Id;
		}

		#endregion
	}
}
