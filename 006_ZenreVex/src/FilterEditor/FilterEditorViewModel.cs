/*
 * View model for the filter editor. It restores and toggles the filters panel's collapsed state
 * through the shared ConfigFilterEditorWindow settings and saves after each toggle. It sends a
 * model built from the selected filter to TestFilterSevice, and in dialog mode it allows OK only
 * when that filter has something set.
 */
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace ZenreVex.FilterEditor
{
    public class FilterEditorViewModel : MultiEntityEditorViewModel<Filter, FilterViewModel>
    {
        /// <summary>
        /// The filters panel opens as it was left.
        /// </summary>
        public FilterEditorViewModel()
        {
            // Read from the shared settings before the command is wired, so the first binding
            // already shows the saved state.
            IsFiltersPanelCollapsed = ConfigFilterEditorWindow.I.IsFitersTreeCollapsed;
            SwitchIsCollapsedFiltersCommand = new RelayCommand(SwitchIsCollapsedFilters);
        }

        /// <summary>
        /// <see cref="IsFiltersPanelCollapsed"/>
        /// </summary>
        bool isFiltersPanelCollapsed;
        public bool IsFiltersPanelCollapsed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isFiltersPanelCollapsed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isFiltersPanelCollapsed = value;
                RaisePropertyChanged("IsFiltersPanelCollapsed");
            }
        }

        public ICommand SwitchIsCollapsedFiltersCommand { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SwitchIsCollapsedFilters()
        {
            // Flips the panel first, then copies the new value to the settings and saves, so the
            // stored value always matches what is shown.
            IsFiltersPanelCollapsed = !IsFiltersPanelCollapsed;

            ConfigFilterEditorWindow.I.IsFitersTreeCollapsed = IsFiltersPanelCollapsed;
            ConfigFilterEditorWindow.I.Save();
        }

        public ICommand TestCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new RelayCommand(TestCommandExecute, TestCommandCanExecute); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TestCommandExecute()
        {
            // GetModel gets a copy made by CloneByProto rather than the live Model. With no
            // selection the null-conditional passes null, but TestCommandCanExecute already
            // disables the command in that case.
            TestFilterSevice.ShowTest(EntitiesPool.SelectedItem?.GetModel(EntitiesPool.SelectedItem.Model.CloneByProto()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TestCommandCanExecute()
        {
            return EntitiesPool.SelectedItem != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool OnOkCanExecute()
        {
            // OK is refused outside dialog mode, with no selection, or when the action, hand
            // strength and preflop tabs are all default. Example: in dialog mode with a selected
            // filter whose preflop hand details differ from default, the result is true even if
            // the other two tabs are default.
            if (!IsInDialogMode || EntitiesPool.SelectedItem == null
                || (EntitiesPool.SelectedItem.ActionTab.IsDefault
                    && EntitiesPool.SelectedItem.HandStrengthTab.ExpressionPanelPanel.IsDefault
                    && EntitiesPool.SelectedItem.PreflopTab.HandDetails.IsDefault))
            {
                return false;
            }

            return true;
        }
    }
}
