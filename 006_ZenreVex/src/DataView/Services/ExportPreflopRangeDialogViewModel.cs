/*
 * Exposes the export dialog state for binding. Each stored weight range becomes a RangeViewModel
 * in an observable collection, and the chosen format is offered together with the list of every
 * format. Editing a range, adding or removing one in either collection, or switching the format to
 * CardrunnersEV writes both groups and the format back into the state and then saves the
 * ConfigPreflopDiagram singleton. While SetModel loads a state, assigning the format does not
 * trigger this write-back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Common;
using Common.MVVM.ViewModels;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;

namespace ZenreVex.DataView.Services;

public class ExportPreflopRangeDialogViewModel : ViewModelBasic<ExportPreflopRangeDialogState> {
    /// <summary>
    /// This is set only while SetModel copies the state in, so assigning Format from the model does
    /// not write back and save.
    /// </summary>
    private bool _doSuppressUpdates;
    private ObservableCollection<RangeViewModel> _weightGroups;
    private ObservableCollection<RangeViewModel> _crevWeightGroups;
    private ExportPreflopRangeFormats _format;
    private DataModel.PreflopRangeHandsCountInfo _preflopRange;

    public ExportPreflopRangeDialogViewModel(ExportPreflopRangeDialogState state) {
        SetModel(state);
    }

    public override void SetModel(ExportPreflopRangeDialogState model) {
        _doSuppressUpdates = true;
        base.Model = model;
        WeightGroups = GetWeightGroups(model.WeightGroups);
        CrevWeightGroups = GetWeightGroups(model.CrevWeightGroups);
        Format = model.Format;
        _doSuppressUpdates = false;
    }

    public ObservableCollection<RangeViewModel> WeightGroups {
        get => _weightGroups;
        set {
            _weightGroups = value;
            RaisePropertyChanged();
        }
    }

    public ObservableCollection<RangeViewModel> CrevWeightGroups {
        get => _crevWeightGroups;
        set {
            _crevWeightGroups = value;
            RaisePropertyChanged();
        }
    }

    public ExportPreflopRangeFormats Format {
        get => _format;
        set {
            var changed = _format != value;
            _format = value;
            // A save happens only on a real change to CardrunnersEV outside SetModel. Switching
            // from another format to CardrunnersEV saves, while switching away or reassigning the
            // same value does not.
            if (changed && !_doSuppressUpdates && value == ExportPreflopRangeFormats.CardrunnersEV) {
                UpdateRange();
            }
            RaisePropertyChanged();
        }
    }

    public List<ExportPreflopRangeFormats> AvailableFormats => EnumHelper.GetValues<ExportPreflopRangeFormats>().ToList();
    
    public PreflopRangeHandsCountInfo PreflopRange {
        get => _preflopRange;
        set {
            _preflopRange = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Writes the groups and the format back into the state.
    /// </summary>
    public override void ApplyChanges() {
        Model.WeightGroups = WeightGroups.Select(x => x.GetModel()).ToList();
        Model.CrevWeightGroups = CrevWeightGroups.Select(x => x.GetModel()).ToList();
        Model.Format = Format;
    }

    /// <summary>
    /// Picks the group for the current format, then writes the state back through ApplyChanges and
    /// calls Save on ConfigPreflopDiagram.I. It is reached from the Format setter, from every range
    /// edit and from every collection change.
    /// </summary>
    private void UpdateRange() {
        var group = Format == ExportPreflopRangeFormats.CardrunnersEV
            ? CrevWeightGroups
            : WeightGroups;

        _ = group.Select(x => x.GetModel()).ToList();
        ApplyChanges();
        ConfigPreflopDiagram.I.Save();

    }

    /// <summary>
    /// Converts stored ranges to view models and hooks the new collection, so adding or removing an
    /// item triggers UpdateRange.
    /// </summary>
    private ObservableCollection<RangeViewModel> GetWeightGroups(List<Range> a) {
        var groups = a.Select(GetRangeViewModel).ToObservableCollection();
        groups.CollectionChanged += CollectionChanged;
        return groups;
    }

    /// <summary>
    /// Builds a RangeViewModel from the range with its other two arguments null. It hooks the
    /// Changed event so that editing any single range triggers UpdateRange.
    /// </summary>
    private RangeViewModel GetRangeViewModel(Range a) {
        var groups = new RangeViewModel(a, null, null);
        groups.Changed += OnRangeChanged;

        return groups;
    }

    private void OnRangeChanged(RangeViewModel obj) {
        UpdateRange();
    }

    
    private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
        UpdateRange();
    }
}
