/*
 * View model for a preflop diagram's options. It keeps the size id and its edge length and saves
 * the size id into the model together with the filter id. Two commands step the size up or down
 * through the allowed sizes. Each change made by SetSize or a step also stores the new id as the
 * last created diagram size in configuration.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{
	public class PreflopDiagramViewModel : FilterContainerViewModel<PreflopDiagramOptions>
	{
		#region Private Members

		private readonly UndoRedoManager undoRedoManager;

		#endregion

		#region Public Properties

		public int SizeId
		{
			get { return sizeId; }
			set
			{
				sizeId = value;
				RaisePropertyChanged(nameof(SizeId));
			}
		}

		private int sizeId;

		public double Edge
		{
			get { return edge; }
			set
			{
				edge = value;
				RaisePropertyChanged(nameof(Edge));
			}
		}

		private double edge;

		#endregion

		#region Commands

		public ICommand IncrementSizeCommand
		{
			get => incrementSizeCommand;
			set => incrementSizeCommand = value;
		}

		private ICommand incrementSizeCommand;

		public ICommand DecrementSizeCommand
		{
			get => decrementSizeCommand;
			set => decrementSizeCommand = value;
		}

		private ICommand decrementSizeCommand;

		#endregion

		#region Public Methods

		public override PreflopDiagramOptions GetModel(PreflopDiagramOptions model)
		{
			// Writes SizeId before the base class adds FilterId to the same model.
			model.SizeId = SizeId;

			return base.GetModel(model);
		}

		public override void SetModel(PreflopDiagramOptions model)
		{
			SizeId = model.SizeId;
			// The model stores no edge, so Edge is looked up from the size id.
			Edge = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(model.SizeId).Edge;

			base.SetModel(model);
		}

		public void SetSize(PreflopDiagramSize size)
		{
		    SizeId = size.Id;
		    Edge = size.Edge;
		    ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = size.Id;
		}

		public void IncrementSizeExecute()
		{
		    // Takes the first allowed size whose edge is larger than the current one, which is the
		    // next size up if Sizes is ordered by ascending edge. When no edge is larger, nothing
		    // changes.
		    foreach (var size in PreflopDiagramAllowedSizes.Sizes)
		    {
		        if (size.Edge > Edge)
		        {
		            SizeId = size.Id;
		            Edge = size.Edge;
		            ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = size.Id;

		            break;
		        }
		    }
		}

		public void DecrementSizeExecute()
		{
			int i;
		    // Walks the list from its end and takes the first size whose edge is smaller. When no
		    // edge is smaller, the loop runs out and nothing changes.
		    for (i = PreflopDiagramAllowedSizes.Sizes.Count - 1; i >= 0; i--)
		    {
		        var size = PreflopDiagramAllowedSizes.Sizes[i];
		        if (size.Edge < Edge)
		        {
		            SizeId = size.Id;
		            Edge = size.Edge;
		            ConfigPreflopDiagram.I.LastCreatedDiagramSizeId = size.Id;

		            return;
		        }
		    }
		}

		#endregion

		#region Constructors

		public PreflopDiagramViewModel(PreflopDiagramOptions model, UndoRedoManager undoRedoManager, object parent = null) 
			: base(model, undoRedoManager, parent)
		{
			this.undoRedoManager = undoRedoManager;
			// The commands call the step methods directly and never check whether a step is
			// possible.
			IncrementSizeCommand = new RelayCommand(IncrementSizeExecute);
			DecrementSizeCommand = new RelayCommand(DecrementSizeExecute);
		}

		#endregion
	}
}
