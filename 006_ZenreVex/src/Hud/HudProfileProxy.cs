namespace ZenreVex.Hud
{
    using System.Collections.Generic;
    using System.Linq;
    using global::Common;
    using ZenreVex.Common;
    using ZenreVex.Model;
    using ZenreVex.Model.Interfaces;

    /// <summary>
    /// A HUD profile prepared for checking hands: the display filters its items and cells show on.
    /// </summary>
    public class HudProfileProxy
    {
        public List<FilterCheckProxy> DisplayFiltersProxies = new List<FilterCheckProxy>();
    }

    public class HudProfileProxyProvider
    {
        /// <summary>
        /// The proxy of the HUD profile: one filter proxy per display filter of its stat page items
        /// (their display options and their contents' cells); none for an unknown profile.
        /// </summary>
        public HudProfileProxy GetProxy(int hudProfileId)
        {
            var proxy = new HudProfileProxy();
            var popup = hudProfileId.GetEntity<HudProfile>()?.Popup;

            if (popup == null)
                return proxy;

            var filterIds = popup.GetAllStatPageItems()
                .SelectMany(x => (x.DisplayOptions?.GetDisplayFiltersIds() ?? Enumerable.Empty<int>())
                    .Concat((x.Content as IHasDisplayFilters)?.GetDisplayFiltersIds() ?? Enumerable.Empty<int>()))
                .Distinct();

            var filterCheckProxyProvider = Workflow.Get<FilterCheckProxyProvider>();
            proxy.DisplayFiltersProxies.AddRange(filterIds.Select(filterCheckProxyProvider.GetProxyReference));

            return proxy;
        }
    }
}
