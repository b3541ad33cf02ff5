/*
 * Carries drag-and-drop payloads keyed by type, together with the drop position. Lookups return
 * the first stored value whose type fits the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Common;

namespace ZenreVex.Common
{
	public class DragInfo
	{
		public Dictionary<Type, object> Datas = new Dictionary<Type, object>();
		public Point DropPoint;

		public T GetData<T>()
		{
			// Matching uses "is", so a base type or interface finds a derived value; with no match
			// the Value is null.
			return (T)this.Datas.FirstOrDefault(kv => kv.Value is T).Value;
		}

		public DragInfo AddData<T>(T data)
		{
			Datas.AddOrSet(typeof(T), data);
			return this;
		}

		public void AddDataAndCast(object data)
		{
			if (data != null)
			{
				// Keys by the runtime type, while AddData keys by the static T.
				Datas.AddOrSet(data.GetType(), data);
			}
		}

		public IEnumerable<IDependsOnDropTarget> GetDatasDependantOnDropTarget()
		{
			return Datas.Values.OfType<IDependsOnDropTarget>();
		}
	}
}
