/*
 * Holds the state of one tab header: its display name and whether that header is being edited.
 * Both setters raise PropertyChanged, and renaming works by switching the header into edit mode
 * rather than by changing the name here.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor
{
   /// <summary>
   /// viewmodel that is used to display a single tab in a popup
   /// </summary>
   public class TestTabViewModel : ObservableObject
   {
      #region backing fields

      private string _tabName;
      private bool _isHeaderInEditMode;
      private ICommand _renameCommand;
      
      #endregion

      #region properties

      public string TabName
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _tabName;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _tabName = value;
            RaisePropertyChanged( nameof( TabName ) );
         }
      }
      public bool IsHeaderInEditMode
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isHeaderInEditMode;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _isHeaderInEditMode = value;
            RaisePropertyChanged( nameof( IsHeaderInEditMode ) );
         }
      }
      /// <summary>
      /// command that gets executed when a user double-clicks on a header
      /// </summary>
      public ICommand RenameCommand
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _renameCommand;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set => _renameCommand = value;
      }
      
      #endregion

      [MethodImpl( MethodImplOptions.NoInlining )]
      public override string ToString()
      {
         // Returns TabName unchanged, so a tab whose name was never set yields null.
         return TabName;
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void RenameCommandExecuted() => IsHeaderInEditMode = true;
   }
}
