using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor
{
   /// <summary>
   /// view model for a control that displays test popups
   /// </summary>
   public class TestPopupViewModel : ObservableObject
   {
      #region backing fields
      private ObservableCollection<TestTabViewModel> _tabs;
      private TestTabViewModel _selectedTab;
      private bool _isVerticalOrientation;
      private ICommand _addNewTabCommand;
      private RelayCommand<TestTabViewModel> _removeTabCommand;

      #endregion

      #region properties

      /// <summary>
      /// collection holding tab view models
      /// </summary>
      public ObservableCollection<TestTabViewModel> Tabs
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _tabs;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _tabs = value;
            RaisePropertyChanged( nameof( Tabs ) );
         }
      }
      /// <summary>
      /// currently selected tab
      /// </summary>
      public TestTabViewModel SelectedTab
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _selectedTab;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _selectedTab = value;
            RaisePropertyChanged( nameof( SelectedTab ) );
         }
      }
      public bool IsVerticalOrientation
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isVerticalOrientation;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _isVerticalOrientation = value;
            RaisePropertyChanged( nameof( IsVerticalOrientation ) );
         }
      }
      /// <summary>
      /// command that gets executed when a user clicks on a + button in order to add a tab
      /// </summary>
      public ICommand AddNewTabCommand
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _addNewTabCommand;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set => _addNewTabCommand = value;
      }
      /// <summary>
      /// command that gets executed when a user pressed the remove button on a tab
      /// </summary>
      public RelayCommand<TestTabViewModel> RemoveTabCommand
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _removeTabCommand;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set => _removeTabCommand = value;
      }

      #endregion

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void ExecuteAddNewTabCommand()
      {
         TestTabViewModel newTab = new TestTabViewModel {
            TabName = "new tab",
         };
         Tabs.Add( newTab );
         // The new tab is selected right away so it is shown and ready for renaming.
         SelectedTab = newTab;
      }
      [MethodImpl( MethodImplOptions.NoInlining )]
      private void ExecuteRemoveTabCommand( TestTabViewModel testTabViewModel )
      {
         Tabs.Remove( testTabViewModel );
         // Falls back to the first remaining tab; with no tabs left the selection becomes null.
         SelectedTab = Tabs.FirstOrDefault();
      }
   }
}
