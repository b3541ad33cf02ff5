/*
 * Routes typed data-change notifications to callbacks filed under a key of data id, player and
 * game type. Subscribe wraps each callback in a WeakDelegate and adds it under its key. Derived
 * classes call OnDataChanged with the same three values to reach that list. The NicknameRoom
 * overloads convert through PlayerAliasKey.FromSinglePlayer, so a subscriber and a notifier both
 * using NicknameRoom meet at the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class PlayerDataEventAggregator<T>
	{
		protected readonly Dictionary<DataKey, List<WeakDelegate>> Subscribers = new Dictionary<DataKey, List<WeakDelegate>>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Subscribe(int dataId, NicknameRoom player, GameType gameType, Action<T> action)
		{
			Subscribe(dataId, PlayerAliasKey.FromSinglePlayer(player), gameType, action);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Subscribe(int dataId, PlayerAliasKey player, GameType gameType, Action<T> action)
		{
			Subscribers.AddOrAddToList(new DataKey {Dataid = dataId, Player = player, GameType = gameType},
			                           new WeakDelegate(action));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnDataChanged(NicknameRoom player, int dataId, GameType gameType, T dataObject)
		{
			OnDataChanged(PlayerAliasKey.FromSinglePlayer(player), dataId, gameType, dataObject);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnDataChanged(PlayerAliasKey player, int dataId, GameType gameType, T dataObject)
		{
			var dk = new DataKey {Player = player, Dataid = dataId, GameType = gameType};

			List<WeakDelegate> delegates;

			// A key with no subscribers is a no-op.
			if (Subscribers.TryGetValue(dk, out delegates))
			{
				bool alive = false;

				// Loops over a copy so that dead entries can be removed from the stored list
				// without breaking the enumeration.
				foreach (var del in delegates.ToList())
				{
					del.Invoke(out alive, dataObject);

					// A delegate that reports itself not alive is dropped, and later notifications
					// skip it.
					if (!alive)
					{
						delegates.Remove(del);
					}
				}
			}
		}

		/// <summary>
		/// Default struct equality compares these fields by value, so keys built from equal parts
		/// find the same dictionary entry.
		/// </summary>
		protected struct DataKey
		{
			public int                Dataid;
			public PlayerAliasKey Player;
			public GameType           GameType;
		}
	}
}
