/*
 * Bridges a cash-game player filter model and the UI. SetModel wraps each of the model's eight
 * numeric ranges in a RangeViewModel, and GetModel copies them back into a model. Every wrapped
 * range is subscribed to, so a property change inside any one raises FilterChanged with a freshly
 * built model, letting listeners re-filter as the user edits. Reset rebuilds all ranges from a
 * default filter and notifies listeners with another default instance.
 */
using Common;
using ZenreVex.Common;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace ZenreVex.Database
{
  public class PlayersCashFilterViewModel : ViewModelBase<PlayersCashFilter>
  {
    public event Action<PlayersCashFilter> FilterChanged;
    public PlayersCashFilterViewModel(PlayersCashFilter model, bool setModel = true, object parent = null) : base(model, setModel, parent)
    {
    }

    /// <summary>
    /// Each range gets a new RangeViewModel, and the two flags say which ends may be infinite.
    /// Hands (false, true) allows an open upper bound only, VPIP and PFR allow neither, and the
    /// won, EV and win-rate ranges allow both.
    /// </summary>
    public override void SetModel(PlayersCashFilter model)
    {
      HandsRange = InitializeRange(model.HandsRange, false, true);
      VpipRange = InitializeRange(model.VpipRange, false, false);
      PfrRange = InitializeRange(model.PfrRange, false, false);
      WonRange = InitializeRange(model.WonRange, true, true);
      WonEvRange = InitializeRange(model.WonEvRange, true, true);
      WinRateRange = InitializeRange(model.WinRateRange, true, true);
      EvWinRateRange = InitializeRange(model.EvWinRateRange, true, true);
      WonFromHeroRange = InitializeRange(model.WonFromHeroRange, true, true);
    }
    /// <summary>
    /// Writes the current range values into the passed model and returns that same instance, so
    /// callers can fill an existing filter.
    /// </summary>
    public override PlayersCashFilter GetModel(PlayersCashFilter model)
    {
      model.HandsRange = HandsRange.GetModel();
      model.VpipRange = VpipRange.GetModel();
      model.PfrRange = PfrRange.GetModel();
      model.WonRange = WonRange.GetModel();
      model.WonEvRange = WonEvRange.GetModel();
      model.WinRateRange = WinRateRange.GetModel();
      model.EvWinRateRange = EvWinRateRange.GetModel();
      model.WonFromHeroRange = WonFromHeroRange.GetModel();

      return model;
    }
    RangeViewModel handsRange;
    RangeViewModel vpipRange;
    RangeViewModel pfrRange;
    RangeViewModel wonRange;
    RangeViewModel wonEvRange;
    RangeViewModel winRateRange;
    RangeViewModel evWinRateRange;
    RangeViewModel wonFromHeroRange;
    public RangeViewModel HandsRange {
      get => handsRange;
      set
      {
        handsRange = value;
        RaisePropertyChanged(nameof(HandsRange));
      }
    }

    public RangeViewModel VpipRange {
      get => vpipRange;
      set
      {
        vpipRange = value;
        RaisePropertyChanged(nameof(VpipRange));
      }
    }

    public RangeViewModel PfrRange {
      get => pfrRange;
      set
      {
        pfrRange = value;
        RaisePropertyChanged(nameof(PfrRange));
      }
    }

    public RangeViewModel WonRange {
      get => wonRange;
      set
      {
        wonRange = value;
        RaisePropertyChanged(nameof(WonRange));
      }
    }

    public RangeViewModel WonEvRange {
      get => wonEvRange;
      set
      {
        wonEvRange = value;
        RaisePropertyChanged(nameof(WonEvRange));
      }
    }

    public RangeViewModel WinRateRange {
      get => winRateRange;
      set
      {
        winRateRange = value;
        RaisePropertyChanged(nameof(WinRateRange));
      }
    }

    public RangeViewModel EvWinRateRange {
      get => evWinRateRange;
      set
      {
        evWinRateRange = value;
        RaisePropertyChanged(nameof(EvWinRateRange));
      }
    }

    public RangeViewModel WonFromHeroRange {
      get => wonFromHeroRange;
      set
      {
        wonFromHeroRange = value;
        RaisePropertyChanged(nameof(WonFromHeroRange));
      }
    }

    /// <summary>
    /// The RangeViewModel is created with two null arguments. Subscribing RangeChanged here is what
    /// ties edits in any range to FilterChanged.
    /// </summary>
    private RangeViewModel InitializeRange(Range range, bool isLeftInfinityPossible, bool isRightInfinityPossible)
    {
      var result = new RangeViewModel(range, null, null)
      {
        IsRightInfinityPossible = isRightInfinityPossible,
        IsLeftInfinityPossible = isLeftInfinityPossible
      };

      result.PropertyChanged += RangeChanged;

      return result;
    }
    /// <summary>
    /// A new RelayCommand is created each time the property is read.
    /// </summary>
    public ICommand ResetCommand => new RelayCommand(ResetExecute);
    public void ResetExecute()
    {
      // SetModel replaces all eight range view models, and each setter raises PropertyChanged so
      // bound controls pick up the new objects. Listeners then receive a separate default filter
      // rather than one read back from the ranges.
      SetModel(new PlayersCashFilter());
      var handler = FilterChanged;
      if (null != handler)
      {
        handler(new PlayersCashFilter());
      }
    }
    void Invoke()
    {
      FilterChanged?.Invoke(GetModel());
    }
    /// <summary>
    /// Reacts to any property of any range in the same way, ignoring both the sender and the
    /// property name.
    /// </summary>
    void RangeChanged(object sender, PropertyChangedEventArgs e)
    {
      Invoke();
    }
  }
}
