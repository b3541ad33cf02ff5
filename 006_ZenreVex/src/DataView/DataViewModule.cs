/*
 * Sets up the data-view services by registering single shared instances with the Workflow
 * container when Initialize runs. The constructor does nothing, so nothing is registered until
 * Initialize is called.
 */
using ZenreVex.DataView.Reports;
using System.Runtime.CompilerServices;
using WorkFlow = Common.Workflow;

namespace ZenreVex.DataView
{
    public class DataViewModule
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            global::Common.Workflow.RegisterInstance<IUncheckedHandsService>(new UncheckedHandsService());
            global::Common.Workflow.RegisterInstance<FiltersDataChangedEventAggregator>(new FiltersDataChangedEventAggregator());
            global::Common.Workflow.RegisterInstance<ReportFilterFileInfoRepository>(new ReportFilterFileInfoRepository(new ReportFilterSaveLoad()));
            global::Common.Workflow.RegisterInstance<Replayer.IShowHandHistoryService>(new Replayer.ShowHandHistoryService());
            // The quick notes of each note group, one file per group, read by the quick note menus.
            var quickNotes = new QuickNotesRepository(new global::Common.KeyValueRepositorSaveLoad<System.Guid, NoteGroupQuickNotes>(System.Environment.CurrentDirectory + "\\QuickNotes", ".qn", new global::Common.SaveLoadObjectProto(), groupId => groupId.ToString()));
            // Loading happens before registration, so anything resolving the repository gets it
            // with the groups already read. The folder is resolved against the current working
            // directory.
            quickNotes.LoadAll();
            global::Common.Workflow.RegisterInstance(quickNotes);
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public DataViewModule()
        {
        }
    }
}
