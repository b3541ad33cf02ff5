using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;
using Npgsql;


namespace ZenreVex.Database
{
    public class HeroIdProvider
    {
       

        private Dictionary<NicknameRoom, byte> _heroIds;
        private readonly object _lock = new object();
        private bool _isLoaded;

#if DEBUG
        [MethodImpl(MethodImplOptions.NoInlining)]
#endif
        public byte GetHeroId(NicknameRoom hero)
        {
            lock (_lock)
            {
                if (!_isLoaded)
                    Load();

                byte heroId = _heroIds.GetValue(hero);
                if (heroId != 0)
                    return heroId;

                return SaveHero(hero);
            }
        }

#if DEBUG
        [MethodImpl(MethodImplOptions.NoInlining)]
#endif
        public byte SaveHero(NicknameRoom hero)
        {
            lock (_lock)
            {
                if (!_isLoaded)
                    Load();

                if (_heroIds.ContainsKey(hero))
                    return 0;

                byte heroId = (byte)IdHelper.GenerateUniqueShortId(_heroIds.Values.Select(x => (int) x).ToList());
                _heroIds.Add(hero, heroId);
                SaveHeroToDatabase(hero, heroId);
                return heroId;
            }
        }

#if DEBUG
        [MethodImpl(MethodImplOptions.NoInlining)]
#endif
        public void Load()
        {
            lock (_lock)
            {
                var heroIds = QueryExtensions.ExecuteQuery("Select * from heroes", dr => new HeroFromDatabase
                {
                    Nickname = dr[1].ToString(),
                    Room = (Rooms) dr[2].ToInt(),
                    HeroId = (byte) dr[3].ToInt()
                });

                _heroIds = heroIds.ToDictionary(x => x.Nickname.ToNicknameRoom(x.Room), x => x.HeroId);

                _isLoaded = true;
            }
        }

#if DEBUG
        [MethodImpl(MethodImplOptions.NoInlining)]
#endif
        private void SaveHeroToDatabase(NicknameRoom hero, byte heroId)
        {
            string query = "INSERT into heroes (nickname, room_id, heroId) values (@nickname, @room_id, @heroId)";

            query.ExecuteNonQuery(
                new NpgsqlParameter("nickname", hero.Nickname),
                new NpgsqlParameter("room_id", (int)hero.Room),
                new NpgsqlParameter("heroId", (int)heroId));
        }
    }

    public class HeroFromDatabase
    {
        public string Nickname;
        public Rooms Room;
        public byte HeroId;
    }
}
