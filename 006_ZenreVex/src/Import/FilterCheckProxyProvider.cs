using System.Collections.Generic;
using ZenreVex.Common;

namespace ZenreVex.Model
{
	/// <summary>
	/// Hands out one shared check proxy per filter id, so every holder sees the same proxy; a saved
	/// filter's proxy is dropped, so the next holder prepares the filter as saved.
	/// </summary>
	public class FilterCheckProxyProvider
	{
		private readonly Dictionary<int, FilterCheckProxy> proxies = new Dictionary<int, FilterCheckProxy>();

		public FilterCheckProxyProvider()
		{
			global::Common.Workflow.EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(x => { lock (proxies) proxies.Remove(x.Id); });
		}

		public FilterCheckProxy GetProxyReference(int filterId)
		{
			lock (proxies)
			{
				if (!proxies.TryGetValue(filterId, out FilterCheckProxy proxy))
				{
					proxy = new FilterCheckProxy { BaseFilter = filterId.GetFilter() };
					proxies.Add(filterId, proxy);
				}
				return proxy;
			}
		}
	}
}
