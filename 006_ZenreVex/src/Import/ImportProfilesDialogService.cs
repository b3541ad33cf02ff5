/*
 * Shows a modal profile-import dialog when the shared ConfigGameTypes.I requires one, and returns
 * whether the caller may continue; edits go through a view model over that instance and are saved
 * only on OK.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Config;
using ZenreVex.Model;
using MaterialDalronexDesign;
using ZenreVex.Properties;

namespace ZenreVex.Import
{
    public class ImportProfilesDialogService
    {
        // Method to show dialog with profile import pane content if not shown yet.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ShowDialogIfRequired()
        {
            // Nothing to show counts as success, so the method returns true.
            if (!ConfigGameTypes.I.RequiresProfilesDialog)
                return true;
            
            var dialogWindow = new DialogWindow
            {
                ShowOk = true,
                ShowCancel = true,
                Message = MainWindow.ImportProfilesDialogMsg,
                Owner = Application.Current.MainWindow
            };
            
            var viewModel = new ConfigGameTypesViewModel(ConfigGameTypes.I, true, null);
            dialogWindow.Content = new ImportProfilesConfigView {DataContext = viewModel}.PackedIntoScrollViewer(true);
            
            var monitorRect = WorkingAreaProvider.GetMonitorAreaUnderMouse();
            // Caps the height at two thirds of the monitor under the mouse, e.g. 1080 gives 712.8;
            // the scroll viewer takes any overflow.
            dialogWindow.MaxHeight = monitorRect.Height * 0.66;
            bool? result = dialogWindow.ShowDialog();

            // Cancel or close (false or null) saves nothing and skips the requirement update
            // below.
            if (result != true)
                return false;

            viewModel.SaveIfChanged();

            ConfigGameTypes.I.UpdateRequiresPopupDialog(false);
            return true;
        }
    }
}
