/*
 * Tournament counterpart of the cash filter view model. SetModel wraps six ranges (hands, VPIP,
 * PFR, winnings, ROI and tournament count) in RangeViewModels, and GetModel copies them back.
 * Change notifications from each range are forwarded as FilterChanged carrying a freshly read
 * model, and Reset restores the defaults.
 */
using Common;
using ZenreVex.Common;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace ZenreVex.Database
{
  public class PlayersTournamentsFilterViewModel : ViewModelBase<PlayersTournametnsFilter>
  {
    public event Action<PlayersTournametnsFilter> FilterChanged;

    public PlayersTournamentsFilterViewModel(PlayersTournametnsFilter model, bool setModel = true, object parent = null) : base(model, setModel, parent)
    {
    }

    /// <summary>
    /// The infinity flags match the defaults of PlayersTournametnsFilter. Hands and tournament
    /// count may have an infinite upper end only (0 to +∞), VPIP and PFR are finite on both ends (0
    /// to 100), and winnings and ROI may be open on both sides.
    /// </summary>
    public override void SetModel(PlayersTournametnsFilter model)
    {
      HandsRange = InitialiseRange(model.HandsRange, false, true);
      VpipRange = InitialiseRange(model.VpipRange, false, false);
      PfrRange = InitialiseRange(model.PfrRange, false, false);
      WonRange = InitialiseRange(model.WonRange, true, true);
      RoiRange = InitialiseRange(model.RoiRange, true, true);
      TournamentsCountRange = InitialiseRange(model.TournamentsCountRange, false, true);
    }

    /// <summary>
    /// Fills and returns the given instance; the assignment order has no effect because each field
    /// is set independently.
    /// </summary>
    public override PlayersTournametnsFilter GetModel(PlayersTournametnsFilter model)
    {
      model.HandsRange = HandsRange.GetModel();
      model.VpipRange = VpipRange.GetModel();
      model.PfrRange = PfrRange.GetModel();
      model.WonRange = WonRange.GetModel();
      model.TournamentsCountRange = TournamentsCountRange.GetModel();
      model.RoiRange = RoiRange.GetModel();
      return model;
    }
    RangeViewModel handsRange;
    RangeViewModel vpipRange;
    RangeViewModel pfrRange;
    RangeViewModel wonRange;
    RangeViewModel tournamentsCountRange;
    RangeViewModel roiRange;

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

    public RangeViewModel TournamentsCountRange {
      get => tournamentsCountRange;
      set
      {
        tournamentsCountRange = value;
        RaisePropertyChanged(nameof(TournamentsCountRange));
      }
    }

    public RangeViewModel RoiRange {
      get => roiRange;
      set
      {
        roiRange = value;
        RaisePropertyChanged(nameof(RoiRange));
      }
    }

    /// <summary>
    /// Subscribing to PropertyChanged on the new range is what makes edits inside it reach
    /// FilterChanged.
    /// </summary>
    private RangeViewModel InitialiseRange(Range range, bool isLeftInfinityPossible, bool isRightInfinityPossible)
    {
      var result = new RangeViewModel(range, null, null)
      {
        IsRightInfinityPossible = isRightInfinityPossible,
        IsLeftInfinityPossible = isLeftInfinityPossible
      };

      result.PropertyChanged += RangeChanged;

      return result;
    }
    public ICommand ResetCommand => new RelayCommand(ResetExecute);
    public void ResetExecute()
    {
      // Reloading the ranges from a default filter replaces the view models, which the property
      // setters announce to bindings. The event then carries another default instance.
      SetModel(new PlayersTournametnsFilter());
      if (null != FilterChanged)
      {
        FilterChanged(new PlayersTournametnsFilter());
      }
    }
    void Invoke()
    {
      FilterChanged?.Invoke(GetModel());
    }
    /// <summary>
    /// Any property change on any range triggers a full rebuild of the model through the
    /// parameterless GetModel.
    /// </summary>
    void RangeChanged(object sender, PropertyChangedEventArgs e)
    {
      Invoke();
    }
  }
}
