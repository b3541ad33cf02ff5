using Common;
using static Common.Workflow;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Config
{
	[Serializable]
	[ProtoContract]
	public class ConfigHeronames : SingleFileObject<ConfigHeronames>
	{
		[ProtoMember(1)]
		public Dictionary<Rooms, string> Heronames = new Dictionary<Rooms, string>();

		[ProtoMember(2)]
		public HashSet<string> PokerMasterHeronames = new HashSet<string>();

		/// <summary>
		/// Backing field for I. It is filled by Load on first access and reused afterwards.
		/// </summary>
		static ConfigHeronames _i;
		public static ConfigHeronames I
		{
			get
			{
				if (_i == null)
					_i = new ConfigHeronames().Load();

				return _i;
			}
		}

		public string GetSingleHeroname(Rooms room)
		{
			lock (Heronames)
			{
				// PokerMaster's names are kept in a set rather than this dictionary, so asking for
				// a single one is refused.
				if (room == Rooms.PokerMaster)
					throw new InvalidOperationException("PokerMaster may have several heronames");

				return Heronames.GetValue(room);
			}
		}

		public void SetHeroname(Rooms room, string heroname)
		{
			// A PokerMaster name joins the set, and a repeat is ignored. Any other room has its
			// single name overwritten.
			lock (Heronames)
				if (room == Rooms.PokerMaster)
					PokerMasterHeronames.AddIfNotContains(heroname);
				else
					Heronames.AddOrSet(room, heroname);
		}

		public List<NicknameRoom> GetAllHeros()
		{
			lock (Heronames)
			{
				var result = new List<NicknameRoom>();

				foreach (var kvp in Heronames)
					result.Add(kvp.Value.ToNicknameRoom(kvp.Key));

				foreach (var kvp in PokerMasterHeronames)
					result.Add(kvp.ToNicknameRoom(Rooms.PokerMaster));

				return result;
			}
		}

		public bool IsHero(string nickname, Rooms room)
		{
			if (room == Rooms.PokerMaster)
				return PokerMasterHeronames.Contains(nickname);

			// A nickname counts as the hero when it matches either the room's configured name or
			// the name learned from imported hands.
			var heroname = ConfigRooms.I.GetHeroname(room);
			var heronameByRunning = GetSingleHeroname(room);
			return heroname == nickname || heronameByRunning == nickname;
		}

		public void SubscribeToAutoImport()
		{
			EventAggregator.GetEvent<HandAutoImported>().Subscribe((h) =>
			{
				lock (Heronames)
				{
					if (h.Room == Rooms.PokerMaster)
					{
						if (h.Heroname != null && !PokerMasterHeronames.Contains(h.Heroname))
						{
							SetHeroname(Rooms.PokerMaster, h.Heroname);
							Save();
						}

						return;
					}

					if (h.Heroname == null)
						return;

					// Only a room with no name yet, or a different name, leads to Save. An
					// identical name returns without writing the file.
					if (!Heronames.ContainsKey(h.Room))
						SetHeroname(h.Room, h.Heroname);
					else if (Heronames[h.Room] != h.Heroname)
						SetHeroname(h.Room, h.Heroname);
					else
						return;

					Save();
				}
			});
		}
	}
}
