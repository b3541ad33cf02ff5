using System.Collections.Generic;
using ZenreVex.Common;

namespace ZenreVex.Model
{
	/// <summary>
	/// Hands out one shared check proxy per filter id, so every holder sees the same proxy.
	/// </summary>
	public class FilterCheckProxyProvider
	{
		private readonly Dictionary<int, FilterCheckProxy> proxies = new Dictionary<int, FilterCheckProxy>();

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
