using System.Collections.Generic;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Shows the mass clone dialog over the filters of the selected items, with OK and Cancel; it
	/// opens on cloning by parameters with nothing narrowed (no position, open stack ranges, 2 to
	/// 10 players). Null when the dialog is cancelled.
	/// </summary>
	public class MassCloneDialogService : IMassCloneDialogService
	{
		public MassCloneDialogResult ShowDialog(List<int> filters)
		{
			var viewModel = new MassCloneDialogViewModel(filters, new MassCloneDialogResult
			{
				CloneByParameters = true,
				EffStackOnFirstActionRange = Range.ZeroToInf,
				IsEffStacksizeInBB = true,
				InitialStacksizeRange = Range.ZeroToInf,
				IsInitialStacksizeInBB = true,
				PlayersCount = new Range(2, 10)
			});
			return new DialogService().ShowOkCancelDialog(viewModel, new OkCancelDialogView(new MassCloneDialogView { DataContext = viewModel }));
		}
	}
}
