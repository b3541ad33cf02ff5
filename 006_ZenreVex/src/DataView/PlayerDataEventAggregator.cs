/*
 * Holds callbacks keyed by data id, player and game type, and runs them when that data changes for
 * the game type or any of its parent game types. Subjects are held only by weak references, so a
 * subscription does not keep its subject alive, and an entry whose subject has been collected is
 * removed when a change next reaches it. The lock guards the dictionary and its lists, but
 * callbacks run outside it on a copied list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class PlayerDataEventAggregator
	{
		private object eventLock = new object();
		
		protected readonly Dictionary<DataKey, List<SubjectAction>> Subscribers = new Dictionary<DataKey, List<SubjectAction>>();

		public void Subscribe<T>(int dataId, PlayerAliasKey player, GameType gameType, T subject, Action<T> action)
		{
			lock (eventLock)
			{
				// The stored action casts the object back to T, so it must be given the subscribed
				// subject itself.
				this.Subscribers.AddOrAddToList(new DataKey { Dataid = dataId, Player = player, GameType = gameType },
					new SubjectAction(subject, x => action((T) x)));
			}
		}
		
		protected void OnDataChanged(PlayerAliasKey player, int dataId, GameType originGameType)
		{
			//notify subscribers that original gametype or more genral gametypes is changed
			foreach (var gameType in originGameType.ToIEnumerableWithSingleItem().Union(ConfigGameTypes.I.GetParentGametypes(originGameType)))
			{
				var dataKey = new DataKey
				{
					Player = player,
					Dataid = dataId,
					GameType = gameType
				};

				List<SubjectAction> subject, actions = null;
				lock (eventLock)
				{
					// The list is copied under the lock so callbacks run without holding it.
					if (Subscribers.TryGetValue(dataKey, out subject))
						actions = subject.ToList();
				}

				if (actions != null)
				{
					foreach (var action in actions)
					{
						object subjectObject = action.SubjectWeakReference.Target;

						if (subjectObject == null)
						{
							// Removal is made on the live list, not on the copy being walked.
							lock (eventLock)
								subject.Remove(action);
						}
						else 
							action.Action(subjectObject); 
					}
				}
			}
		}

		protected struct SubjectAction
		{
			public WeakReference SubjectWeakReference;
			public Action<object> Action;

			public SubjectAction(object subject, Action<object> action)
			{
				SubjectWeakReference = new WeakReference(subject);
				Action = action;
			}
		}

		/// <summary>
		/// Used as a dictionary key, so two keys match when all three fields are equal.
		/// </summary>
		protected struct DataKey
		{
			public int Dataid;
			public PlayerAliasKey Player;
			public GameType GameType;
		}
	}
}
