/*
 * Mirrors a Positions flags value as eleven separate boolean properties so that each seat can be
 * bound to its own checkbox, and turns them back into a flags value by OR-ing together the ones
 * that are set. SetModel spreads a model into the booleans, GetModel rebuilds it, and two commands
 * set or clear all eleven at once. Every boolean setter raises PropertyChanged, and the view model
 * listens to its own event to keep IsAllPositionsSelected in step with whether every position is
 * chosen.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
   /// <summary>
   /// ViewModel for the positions dialog
   /// </summary>
   public class PositionsDialogViewModel : ViewModelBase<Positions>
   {
      #region backing fields

      /// <summary>
      /// Each field backs one Positions flag and is written only through its property, so a change
      /// always raises PropertyChanged.
      /// </summary>
      private bool _isBB;
      private bool _isSB;
      private bool _isBTN;
      private bool _isCO;
      private bool _isMP2;
      private bool _isMP1;
      private bool _isMP;
      private bool _isStraddle;
      private bool _isUTG2;
      private bool _isUTG1;
      private bool _isUTG;
      /// <summary>
      /// Derived state, written by the property-changed handler rather than by SetModel or the
      /// commands.
      /// </summary>
      private bool _isAllPositionsSelected;
      private ICommand _checkAllCommand;
      private ICommand _uncheckAllCommand;

      #endregion

      public PositionsDialogViewModel( Positions model ) : base( model )
      {
         CheckAllCommand = new RelayCommand( CheckAllCommandExecuted );
         UncheckAllCommand = new RelayCommand( UncheckAllCommandExecuted );
         // Subscribing to its own event means every flag setter triggers a recomputation of
         // IsAllPositionsSelected, including each assignment made in SetModel and in both
         // commands.
         PropertyChanged += OnPositionDialogViewModelPropertyChanged;
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      public override void SetModel( Positions model )
      {
         // Each assignment fires the handler, so the all-selected flag is recomputed eleven times
         // here and matches the full model only after IsStraddle, the last one, is set.
         IsBB = model.HasFlag( Positions.BB );
         IsBTN = model.HasFlag( Positions.BTN );
         IsCO = model.HasFlag( Positions.CO );
         IsMP = model.HasFlag( Positions.MP );
         IsMP1 = model.HasFlag( Positions.MP1 );
         IsMP2 = model.HasFlag( Positions.MP2 );
         IsSB = model.HasFlag( Positions.SB );
         IsUTG = model.HasFlag( Positions.UTG );
         IsUTG1 = model.HasFlag( Positions.UTG1 );
         IsUTG2 = model.HasFlag( Positions.UTG2 );

         IsStraddle = model.HasFlag( Positions.Straddle );
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      public override Positions GetModel( Positions model )
      {
         // The incoming value is discarded, so the result depends only on the eleven booleans, and
         // any other flag in the argument is lost. For example, IsBB and IsSB true with the rest
         // false gives Positions.BB | Positions.SB.
         model = 0;
         if( IsBB )
            model |= Positions.BB;
         if( IsBTN )
            model |= Positions.BTN;
         if( IsCO )
            model |= Positions.CO;
         if( IsMP )
            model |= Positions.MP;
         if( IsMP1 )
            model |= Positions.MP1;
         if( IsMP2 )
            model |= Positions.MP2;
         if( IsSB )
            model |= Positions.SB;
         if( IsUTG )
            model |= Positions.UTG;
         if( IsUTG1 )
            model |= Positions.UTG1;
         if( IsUTG2 )
            model |= Positions.UTG2;
         if( IsStraddle )
            model |= Positions.Straddle;
         return model;
      }

      #region properties

      /// <summary>
      /// The setter raises PropertyChanged even when the value is unchanged, and so does every
      /// position property below.
      /// </summary>
      public bool IsBB
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isBB;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _isBB = value;
            RaisePropertyChanged( nameof( IsBB ) );
         }
      }
      public bool IsSB
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isSB;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _isSB = value;
            RaisePropertyChanged( nameof( IsSB ) );
         }
      }
      public bool IsBTN
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isBTN;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _isBTN = value;
            RaisePropertyChanged( nameof( IsBTN ) );
         }
      }
      public bool IsCO
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isCO;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _isCO = value;
            RaisePropertyChanged( nameof( IsCO ) );
         }
      }
      public bool IsMP2
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isMP2;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _isMP2 = value;
            RaisePropertyChanged( nameof( IsMP2 ) );
         }
      }
      public bool IsMP1
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isMP1;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _isMP1 = value;
            RaisePropertyChanged( nameof( IsMP1 ) );
         }
      }
      public bool IsMP
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isMP;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _isMP = value;
            RaisePropertyChanged( nameof( IsMP ) );
         }
      }
      public bool IsStraddle
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isStraddle;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _isStraddle = value;
            RaisePropertyChanged( nameof( IsStraddle ) );
         }
      }
      public bool IsUTG2
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isUTG2;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _isUTG2 = value;
            RaisePropertyChanged( nameof( IsUTG2 ) );
         }
      }
      public bool IsUTG1
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isUTG1;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _isUTG1 = value;
            RaisePropertyChanged( nameof( IsUTG1 ) );
         }
      }
      public bool IsUTG
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isUTG;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            _isUTG = value;
            RaisePropertyChanged( nameof( IsUTG ) );
         }
      }
      /// <summary>
      /// The value of a checkbox
      /// </summary>
      public bool IsAllPositionsSelected
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _isAllPositionsSelected;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set {
            // Setting this from the UI leaves the position flags alone, because the handler
            // ignores this property name. Selecting or clearing all positions goes through
            // CheckAllCommand and UncheckAllCommand instead.
            _isAllPositionsSelected = value;
            RaisePropertyChanged( nameof( IsAllPositionsSelected ) );
         }
      }
      /// <summary>
      /// command that gets executed when a user clicks on check all checkbox
      /// </summary>
      public ICommand CheckAllCommand
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _checkAllCommand;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set => _checkAllCommand = value;
      }
      /// <summary>
      /// command that gets executed when a user clicks on uncheck all checkbox
      /// </summary>
      public ICommand UncheckAllCommand
      {
         [MethodImpl( MethodImplOptions.NoInlining )]
         get => _uncheckAllCommand;
         [MethodImpl( MethodImplOptions.NoInlining )]
         set => _uncheckAllCommand = value;
      }

      #endregion

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void CheckAllCommandExecuted()
      {
         // IsAllPositionsSelected becomes true only after the last assignment, because until
         // IsStraddle is set the rebuilt value is one flag short.
         IsBB = true;
         IsSB = true;
         IsBTN = true;
         IsCO = true;
         IsMP = true;
         IsMP1 = true;
         IsMP2 = true;
         IsUTG = true;
         IsUTG1 = true;
         IsUTG2 = true;
         IsStraddle = true;
      }
      [MethodImpl( MethodImplOptions.NoInlining )]
      private void UncheckAllCommandExecuted()
      {
         // After the first assignment the value is no longer complete, so IsAllPositionsSelected
         // is false from then on.
         IsBB = false;
         IsSB = false;
         IsBTN = false;
         IsCO = false;
         IsMP = false;
         IsMP1 = false;
         IsMP2 = false;
         IsUTG = false;
         IsUTG1 = false;
         IsUTG2 = false;
         IsStraddle = false;
      }

      [MethodImpl( MethodImplOptions.NoInlining )]
      private void OnPositionDialogViewModelPropertyChanged( object sender, PropertyChangedEventArgs e )
      {
         // Skipping changes to IsAllPositionsSelected keeps the handler from reacting to its own
         // write, since that setter also raises PropertyChanged.
         if( e.PropertyName != nameof( IsAllPositionsSelected ) ) {
            // The result of GetModel is compared for exact equality with the mask of all eleven
            // positions. With SB unchecked and the other ten checked, the value lacks SB, so the
            // comparison gives false.
            var resultModel = GetModel();
            bool isAllPositionsSelected = resultModel == (Positions.Straddle | 
               Positions.UTG | 
               Positions.UTG1 | 
               Positions.UTG2 |
               Positions.MP | 
               Positions.MP1 | 
               Positions.MP2 | 
               Positions.CO | 
               Positions.BTN |
               Positions.SB | 
               Positions.BB);
            // Writing only on a real change avoids raising an extra PropertyChanged for
            // IsAllPositionsSelected on every flag edit.
            if( isAllPositionsSelected != IsAllPositionsSelected )
               IsAllPositionsSelected = isAllPositionsSelected;
         }
      }
   }
}
