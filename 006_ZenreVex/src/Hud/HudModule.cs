using System.Runtime.CompilerServices;
using ZenreVex.Import;
using Common;

namespace ZenreVex.Hud
{
  public class HudModule
  {
    [MethodImpl(MethodImplOptions.NoInlining)]

    public void Initialize()
    {
      // The same FindTableHelper instance is registered as IFindTable and handed to HudManager,
      // so both use one table finder.
      var findTable = new FindTableHelper();
      Workflow.RegisterInstance<IFindTable>( findTable );
      Workflow.RegisterInstance( new TableByGamenumberProvider() );
      Workflow.RegisterInstance( new DeanonimManager() );
      Workflow.RegisterInstance( new ZoomTablesProvider() );
      Workflow.RegisterInstance<IProfileForGametypeProvider>( new ProfileForGametypeProvider() );
      Workflow.RegisterInstance( new TablesPsdCache() );
      Workflow.RegisterInstance( new HudManager( findTable ) );
      Workflow.RegisterInstance( new RemoteTitleHelperPSOnce() );
    }
  }
}
