/*
 * Imports a single finished live hand through AutoImportHelper unless a manual import is running
 * at the time.
 */
using System;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Live
{
    public class LiveAutoImportService
    {
        private readonly ImportStateProvider importStateProvider;
        private readonly AutoImportHelper autoImportHelper;

        /// <summary>
        /// Made by the live module, after the import module has registered the import state.
        /// </summary>
        public LiveAutoImportService()
        {
            this.importStateProvider = Workflow.Get<ImportStateProvider>();
            this.autoImportHelper = new AutoImportHelper();
        }

        public void ImportLiveHand(string hh, ZenreVex.ParseAndProcess.Hand hand)
        {
            // Importing concurrently with a manual import is avoided by dropping the live hand; it
            // is not queued for later.
            if (this.importStateProvider.IsManualImportRunning)
            {
                LogSessions.Live.LogMessage(
                    "Live hand auto import skipped because manual import is running");

                return;
            }

            // The hand and its history text are wrapped as a one-item batch, so the result is the
            // count imported. 1 means success, 0 throws, and any other value returns silently.
            var result = this.autoImportHelper.ImportNewHands(
                HandLightParseResult.FromLiveHand(hand, new StringBuilder(hh))
                          .ToIEnumerableWithSingleItem());
            if (result == 1)
            {
                LogSessions.Live.LogMessage(
                    $"Live hand #{hand.GameNumber} successfully autoimported");

                return;
            }

            if (result == 0)
            {
                throw new InvalidOperationException($"Failed to auto import live hand #{hand.GameNumber}");
            }
        }
    }
}
