/*
 * Wraps a report filter model in a view model built from three child view models: a hand data
 * filter, a tournament info filter and a rebuys range, each created with this object as its
 * parent. The children report edits back through the three observer callbacks. Each callback
 * assembles a filter through GetModel and passes it to ReportFilterChanged subscribers. SetModel
 * raises a guard flag while it replaces or refreshes the children, so callbacks fired during that
 * rebuild publish nothing.
 */
namespace ZenreVex.DataView
{
    using System;
    using Common;
    using Common.UndoRedo.Zenmenia;

    public class ReportFilterViewModel : global::Common.ViewModelBase<ReportFilter>, IReportHandDataFilterChangedObserver, ITournamentFilterChangedObserver, IRangeChangedObserver
    {
        /// <summary>
        /// Backing delegate for ReportFilterChanged, which the explicit add and remove accessors
        /// combine into; it stays null while no handler is attached.
        /// </summary>
        private Action<ReportFilter> m_ReportFilterChanged;

        /// <summary>
        /// if filter is under construction then model set is occured 
        /// </summary>
        private bool m_StopFilterEvent;

        private bool m_IsTournamentInfoFilterVisible;

        private bool m_IsReportHandDataFilterVisibble;

        private ReportHandDataFilterViewModel m_ReportHandDataFilter;

        private TournamentInfoFilterViewModel m_TournamentInfoFilterModel;

        private RangeViewModel m_RebuysRange;

        public ReportFilterViewModel(ReportFilter model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public event Action<ReportFilter> ReportFilterChanged
        {
            add { m_ReportFilterChanged = (Action<ReportFilter>)Delegate.Combine(m_ReportFilterChanged, value); }
            remove { m_ReportFilterChanged = (Action<ReportFilter>)Delegate.Remove(m_ReportFilterChanged, value); }
        }

        public override void SetModel(ReportFilter model)
        {
            // Set before any child is built or refreshed, so change callbacks triggered by
            // construction are swallowed, and cleared only after all three children are in place.
            m_StopFilterEvent = true;
            ReportHandDataFilter = new ReportHandDataFilterViewModel(model.ReportHandDataFilter, this);

            // The tournament filter view model is reused and refreshed when it already exists,
            // while the hand data filter and rebuys range are replaced on every call, raising
            // PropertyChanged for them.
            if (TournamentInfoFilter == null)
            {
                TournamentInfoFilter = new TournamentInfoFilterViewModel(model.TournamentInfoFilter, this);
            }
            else
            {
                TournamentInfoFilter.SetModel(model.TournamentInfoFilter);
            }

            RebuysRange = new RangeViewModel(model.RebuysRange, this) {IsRightInfinityPossible = false};

            m_StopFilterEvent = false;
        }

        /// <summary>
        /// Writes the children's current models into the given instance and returns it, so SetModel
        /// must have run first or the children are null.
        /// </summary>
        public override ReportFilter GetModel(ReportFilter model)
        {
            model.TournamentInfoFilter = TournamentInfoFilter.GetModel();

            model.RebuysRange = RebuysRange.GetModel();

            model.ReportHandDataFilter = ReportHandDataFilter.GetModel();

            return model;
        }

        public bool IsTournamentInfoFilterVisible
        {
            get { return m_IsTournamentInfoFilterVisible; }
            set { m_IsTournamentInfoFilterVisible = value; }
        }

        public bool IsReportHandDataFilterVisibble
        {
            get { return m_IsReportHandDataFilterVisibble; }

            set
            {
                m_IsReportHandDataFilterVisibble = value;
                RaisePropertyChanged("IsReportHandDataFilterVisibble");
            }
        }

        public ReportHandDataFilterViewModel ReportHandDataFilter
        {
            get { return m_ReportHandDataFilter; }

            set
            {
                m_ReportHandDataFilter = value;
                RaisePropertyChanged("ReportHandDataFilter");
            }
        }

        public TournamentInfoFilterViewModel TournamentInfoFilter
        {
            get { return m_TournamentInfoFilterModel; }

            set
            {
                m_TournamentInfoFilterModel = value;
                RaisePropertyChanged("TournamentInfoFilter");
            }
        }

        public RangeViewModel RebuysRange
        {
            get { return m_RebuysRange; }

            set
            {
                m_RebuysRange = value;
                RaisePropertyChanged("RebuysRange");
            }
        }

        /// <summary>
        /// All three callbacks ignore their argument and publish the whole assembled filter instead
        /// of the single changed part.
        /// </summary>
        public void OnReportHandDataFilterChanged(ReportHandDataFilter filter)
        {
            if (!m_StopFilterEvent)
            {
                ReportFilterOnChange();
            }
        }

        public void OnTournamentFilterChanged(TournamentInfoFilter filter)
        {
            if (!m_StopFilterEvent)
            {
                ReportFilterOnChange();
            }
        }

        public void OnRangeChanged(Range range)
        {
            if (!m_StopFilterEvent)
            {
                ReportFilterOnChange();
            }
        }

        private void ReportFilterOnChange()
        {
            // Nothing is raised when no handler is attached; otherwise subscribers receive a
            // filter assembled from the children's current state.
            m_ReportFilterChanged?.Invoke(GetModel());
        }
    }
}
