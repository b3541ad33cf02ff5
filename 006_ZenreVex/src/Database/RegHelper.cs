/*
 * Answers whether a nickname in a room, or an alias group of such players, counts as a regular,
 * and keeps the answers in two dictionaries guarded by one lock. For a single player the answer
 * comes from the hero settings first, then from a color marker set by the user, then from base
 * stats judged by the game type's fish/reg option. An alias is regular when its regular members
 * hold at least as many hands as its other members. Events clear or trim the caches: a game-type
 * config change clears the player cache, and a marker change drops the answers for that player or
 * alias.
 */
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Database
{
    /// <summary>
    /// Decides whether a player or an alias group counts as a regular and caches each answer until
    /// it is removed or the caches are cleared; a saved or deleted alias drops its answer.
    /// </summary>
    public class RegHelper : IRegHelper
    {
        PlayersBaseStatsRepository _playersStatsRepository;
        IColorMarkersProvider _colorMarkersProvider;
        /// <summary>
        /// Keyed by player and game type id; a null id is a separate key from any set id.
        /// </summary>
        public Dictionary<(NicknameRoom, int?), bool> _cache;
        /// <summary>
        /// Keyed only by alias id, so the first answer stands for every game type until it is
        /// removed.
        /// </summary>
        public Dictionary<int, bool> _aliasCache;

        public object _lockObject;

        public RegHelper()
        {
            _cache = new Dictionary<(NicknameRoom, int?), bool>();
            _aliasCache = new Dictionary<int, bool>();
            _lockObject = new object();
            _playersStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
            // A change to the game-type settings can change every stats-based answer, so it clears
            // the whole player cache; the alias cache is left as it is.
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigGameTypes>>().Subscribe(_heroHud_ConfigurationChanged);
            Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Subscribe(_colorMarkersProvider_AddedOrChangedMarker);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(alias => RemoveFromCache(alias.Id));
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(alias => RemoveFromCache(alias.Id));
        }

        /// <summary>
        /// Resolved on first use rather than in the constructor, then kept.
        /// </summary>
        IColorMarkersProvider ColorMarkersProvider => _colorMarkersProvider ?? (_colorMarkersProvider = Workflow.Get<IColorMarkersProvider>());

        public bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption)
        {
            lock (this._lockObject)
            {
                // Each game type defines its regulars, so an answer is kept per game type.
                var key = (nickname.ToNicknameRoom(room), gameTypeOption?.Id);
                bool result;
                if (this._cache.TryGetValue(key, out result))
                {
                    return result;
                }
                // Hero names return true before anything is cached, so they are checked again on
                // every call.
                if (ZenreVex.Config.ConfigRooms.I.GetHeroname(room) == nickname)
                {
                    return true;
                }
                if (ZenreVex.Config.ConfigHeronames.I.IsHero(nickname, room))
                {
                    return true;
                }
                NicknameRoom playerKey = nickname.ToNicknameRoom(room);
                // A marker set by the user overrides the stats.
                ColorMarker colorMarker = ColorMarkersProvider.GetMarkerSetByUser(playerKey.ToPlayerAliasKey());
                if (colorMarker != null)
                {
                    result = colorMarker.IsReg;
                }
                else
                {
                    // Waits until player stats are loaded while holding the lock, so other IsReg
                    // calls wait too.
                    this._playersStatsRepository.WaitLoadingPlayers();
                    BaseStats ps = this._playersStatsRepository.Get(nickname, room);
                    // A player with no stats is not a regular.
                    result = ((ps == null) ? false : gameTypeOption.FishRegOption.IsReg(ps));
                }
                // Add would throw on a duplicate key, but the TryGetValue check under the same
                // lock rules that out.
                this._cache.Add(key, result);
                return result;
            }
        }

        public bool IsReg(int aliasId, GameTypeOption gameTypeOption)
        {
            lock (this._lockObject)
            {
                bool result;
                if (this._aliasCache.TryGetValue(aliasId, out result))
                {
                    return result;
                }
                PlayerAlias alias = aliasId.GetEntity<PlayerAlias>();
                if (alias == null)
                {
                    // An unknown alias returns false and is not cached.
                    return false;
                }
                int nonRegHands = 0;
                int regHands = 0;
                foreach (NicknameRoom pl in alias.Players)
                {
                    // Reuses the single-player check, which takes the same lock again on this
                    // thread; C# locks allow that. It also fills the player cache for each member.
                    bool isReg = this.IsReg(pl.Nickname, pl.Room, gameTypeOption);
                    // Members without stats add zero hands to either side.
                    BaseStats ps = this._playersStatsRepository.Get(pl.Nickname, pl.Room);
                    if (isReg)
                    {
                        regHands += ((ps != null) ? ps.Hands : 0);
                    }
                    else
                    {
                        nonRegHands += ((ps != null) ? ps.Hands : 0);
                    }
                }
                // Ties count as regular: 500 regular hands against 500 others gives true, and an
                // alias with no counted hands (0 against 0) is regular too.
                bool reg = regHands >= nonRegHands;
                this._aliasCache.Add(aliasId, reg);
                return reg;
            }
        }

        public void RemoveFromCache(PlayerAliasKey playerAliasKey)
        {
            if (playerAliasKey.IsAlias)
            {
                RemoveFromCache(playerAliasKey.AliasId);
            }
            else
            {
                RemoveFromCache(playerAliasKey.SinglePlayer);
            }
        }

        public void RemoveFromCache(int aliasId)
        {
            lock (_lockObject)
            {
                _aliasCache.RemoveIfExists(aliasId);
            }
        }

        public void RemoveFromCache(NicknameRoom player)
        {
            lock (_lockObject)
            {
                // Removes the player's answers for every game type. The keys are copied with
                // ToList first because removing entries while enumerating Keys would throw.
                foreach (var key in _cache.Keys.Where(x => x.Item1.Equals(player)).ToList())
                    _cache.Remove(key);
            }
        }

        void _heroHud_ConfigurationChanged(ConfigGameTypes configGameTypes)
        {
            lock (_lockObject)
            {
                _cache.Clear();
            }
        }

        void _colorMarkersProvider_AddedOrChangedMarker(ColorMarkerChangedEventArgs e)
        {
            // A marker change on an alias drops only the alias answer, not its members' answers.
            RemoveFromCache(e.PlayerAliasKey);
        }
    }
}
