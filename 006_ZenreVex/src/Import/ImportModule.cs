/*
 * Registers the import services with Workflow, then subscribes ConfigHeronames.I to auto import.
 * Every call to Initialize creates and registers new instances.
 */
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Config;

namespace ZenreVex.Import
{
    public class ImportModule
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            Workflow.RegisterInstance(new PreparedFiltersRepository());
            // The casts make the interface, rather than the concrete class, the static type passed
            // to RegisterInstance.
            Workflow.RegisterInstance(new UnbuiltHandsProvider() as IUnbuiltHandsProvider);
            Workflow.RegisterInstance(new UnbuiltTournamentSummariesProvider());
            Workflow.RegisterInstance(new ImportStateProvider());
            Workflow.RegisterInstance(new LastHandsProvider() as ILastHandsProvider);
            Workflow.RegisterInstance(new HandsOnTableProvider() as IHandsOnTableProvider);
            Workflow.RegisterInstance(new HandsCounterDataProvider());
            Workflow.RegisterInstance(new AutoImportWorker());

            ConfigHeronames.I.SubscribeToAutoImport();
        }
    }
}
