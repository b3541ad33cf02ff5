/*
 * Exports hands to a folder the user picks and shows a progress window whose closing cancels the
 * export. ExportWithDialog drives the UI, ExportAsync runs the work as an awaited task, and Export
 * creates the folder and passes the hands to HandsSaveService, logging and rethrowing any failure.
 * The cancellation source is a field shared by the dialog flow and the window's Closed handler.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.Database.Interfaces;
using ZenreVex.ParseAndProcess;
using ZenreVex.Properties;

namespace ZenreVex.Database
{
	public class ExportHandsHelper
	{
		private CancellationTokenSource cancellationTokenSource;

		public Task ExportWithDialog(IEnumerable<int> handsIds, ITournamentSummaryTextProvider iTournamentSummaryTextProvider, bool groupByFolders = true)
		{
			// Hand ids are first turned into Hand objects so both overloads share one export path.
			return ExportWithDialog(HandsFromDatabaseProvider.ToHandsFromDatabase(handsIds), iTournamentSummaryTextProvider, groupByFolders);
		}

		public async Task ExportWithDialog(IEnumerable<Hand> hands, ITournamentSummaryTextProvider iTournamentSummaryTextProvider, bool groupByFolders = true)
		{
			string dir = Workflow.Get<IFileDialogs>().ChooseDirectory();

			// A null directory means the picker was dismissed, so nothing is exported or shown.
			if (dir != null)
			{
				try
				{
					var exportProgressWindow = WindowPositionHelper.SetOpenInCenterMouse(new ExportProgressWindow());

					exportProgressWindow.Show();
					cancellationTokenSource = new CancellationTokenSource();
					exportProgressWindow.Closed += OnProgressWindowClosed;

					HandsSaveResult res = await ExportAsync(hands, dir, cancellationTokenSource.Token, iTournamentSummaryTextProvider, groupByFolders);

					// Reached only after the export finished; the handler is removed before Close
					// so that closing the window here is not taken as a cancel.
					if (cancellationTokenSource != null)
					{
						cancellationTokenSource.Dispose();
						cancellationTokenSource = null;

						exportProgressWindow.Closed -= OnProgressWindowClosed;
						exportProgressWindow.Close();
					}

					// The tournament-summary part, such as " 3 " plus its label, is added only
					// when at least one summary was saved; otherwise the third slot is null and
					// formats as empty.
					Workflow.Get<IMessageDialogService>().ShowOkDialog(string.Format("{0} {1}!{2}!", 
						res.HandsSaved, 
						Properties.Poker.HandsExported, 
						res.TournamentSummariesSaved > 0 ? string.Format(" {0} {1}", res.TournamentSummariesSaved, Properties.Poker.TournamentSummariesExported) : null));
				}
				catch (AggregateException) { } //user closed canceled window
			}
		}

		private void OnProgressWindowClosed(object sender, EventArgs e)
		{
			cancellationTokenSource?.Cancel();
		}

		public async Task<HandsSaveResult> ExportAsync(IEnumerable<Hand> hands, string dir, CancellationToken cancellationToken, ITournamentSummaryTextProvider iTournamentSummaryTextProvider, bool groupByFolders = true)
		{
			// Wraps the blocking Export in a task so the dialog flow can await its
			// HandsSaveResult.
			return await Task.Factory.StartNew(() => Export(hands, dir, cancellationToken, iTournamentSummaryTextProvider, groupByFolders));
		}

		/// <summary>
		/// Can throw AggregateException if cancel token passed
		/// </summary>
		public HandsSaveResult Export(IEnumerable<Hand> hands, string directory, CancellationToken cancellationToken, ITournamentSummaryTextProvider iTournamentSummaryTextProvider, bool groupByFolder = true)
		{
			try
			{
				DirectoryHelper.CreateIfNotExists(directory);

				var handsSaveService = Workflow.Get<HandsSaveService>();
				HandsSaveResult result = handsSaveService.SaveHands(hands, directory, cancellationToken, iTournamentSummaryTextProvider, groupByFolder);

				return result;
			}
			catch (Exception e)
			{
				LogSessions.Main.LogExceptionUnique("in ExportHandsHelper.Export", e);
				throw;
			}
		}
	}
}
