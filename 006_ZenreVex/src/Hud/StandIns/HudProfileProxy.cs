// STAND-IN: the prepared (proxy) form of a HUD profile's display filters is not described in this tree.
// This plain stand-in gives a proxy with no display filters for any profile.
namespace ZenreVex.Hud
{
    using System.Collections.Generic;
    using ZenreVex.Model;

    public class FilterCheckProxy
    {
        public Filter BaseFilter;
    }

    public class HudProfileProxy
    {
        public List<FilterCheckProxy> DisplayFiltersProxies = new List<FilterCheckProxy>();
    }

    public class HudProfileProxyProvider
    {
        public HudProfileProxy GetProxy(int hudProfileId)
        {
            return new HudProfileProxy();
        }
    }
}
