/*
 * Sets up the live module: registers the live auto-import service, installs WinPCap when it is
 * absent, and registers the PokerMaster indicator, session service and hub.
 */
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Import;
using JalriVo.HandHistoryConverter;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using CalsaLia.PokerMasterCore.Services;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.PokerMaster;
using CalsaLia.PokerMasterCore;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public class LiveModule
    {
        public void Initialize()
        {
            // This is registered first; its constructor resolves ImportStateProvider from
            // Workflow, so the import module must already be registered.
            Workflow.RegisterInstance(new LiveAutoImportService());

            if (WinPCapInstallHelper.IsWinPCapInstalled())
            {
                LogSessions.Live.LogMessage("WinPCap is already installed.");
            }
            else
            {
                LogSessions.Live.LogMessage("WinPCap is not installed. Starting installation...");
                // This runs synchronously, so Initialize waits for the installation before
                // registering the remaining services.
                WinPCapInstallHelper.Install();
            }

            Workflow.RegisterInstance(new Hud.Indicators.PokerMasterReloginRequiredIndicator());
            Workflow.RegisterInstance(new PokerMasterSessionService(ConfigPokerMaster.I, new PokerMasterBodyDecryptor(), new PokerMasterLogger(LogSessions.PokerMaster)));
            var pokerMasterHub = new PokerMasterHub();
            // Start runs on the thread pool, and the hub is registered immediately, possibly
            // before Start has finished.
            Task.Run(() => pokerMasterHub.Start());
            Workflow.RegisterInstance(pokerMasterHub);
        }
    }
}
