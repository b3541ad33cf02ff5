using Dalronex;
using Dalronex.Patterns;
using ZenreVex.DataView.Reports;
using HudBase.EventAggregator;
using HudBase.Extensions;
using HudBase.Filters;
using HudBase.Filters.Event;
using HudBase.Filters.UncheckedHands;
using HudBase.Hand;
using HudBase.Reports.Repository;
using HudBase.Request.Data;
using HudBase.StatEvaluator;
using System.Runtime.CompilerServices;
using IContainer = Common.IContainer;
using WorkFlow = Common.Workflow;

namespace ZenreVex.DataView
{
    public class DataViewModule
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            global::Common.Workflow.RegisterInstance<IUncheckedHandsService>((IUncheckedHandsService) new UncheckedHandsService());
            global::Common.Workflow.RegisterInstance<FiltersDataChangedEventAggregator>(new FiltersDataChangedEventAggregator());
            global::Common.Workflow.RegisterInstance<ReportFilterFileInfoRepository>(new ReportFilterFileInfoRepository(new ReportFilterSaveLoad()));
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public DataViewModule()
        {
        }
    }
}
