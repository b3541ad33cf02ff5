using Common;
using ZenreVex.Common;
using ZenreVex.DataView.HandList;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    /// <summary>
    /// Names either one nickname/room pair or an alias by Id; a zero AliasId means the single
    /// player is used.
    /// </summary>
    public struct PlayerAliasKey
    {
        public NicknameRoom SinglePlayer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public int AliasId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsAlias
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.AliasId != default(int); }
        }

        /// <summary>
        /// Throws when the alias Id no longer resolves to an entity, instead of returning null.
        /// </summary>
        public string TitleUncachedOrThrow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.TitleUncached ?? throw new InvalidOperationException("Title can't be null for PlayerAliasKey with aliasId = " + this.AliasId);
            }
        }

        /// <summary>
        /// Looks the alias up on every call; a missing alias gives null, not the single player's
        /// nickname.
        /// </summary>
        public string TitleUncached
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.AliasId != default(int))
                {
                    var alias = this.AliasId.GetEntity<PlayerAlias>();

                    if (alias == null)
                        return null;

                    return alias.Name;
                }
                else
                {
                    return this.SinglePlayer.Nickname;
                }
            }
        }

        public PlayerAlias AliasUncached
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Unlike TitleUncached, a missing alias throws here instead of returning null.
                if (!this.IsAlias)
                    return null;

                return this.AliasId.GetEntityOrThrow<PlayerAlias>();
            }
        }

        public IEnumerable<NicknameRoom> PlayersEnumerated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Lazy: the alias is resolved on enumeration, and a missing alias yields an empty
                // sequence.
                if (!this.IsAlias)
                {
                    yield return this.SinglePlayer;
                }
                else
                {
                    var alias = this.AliasId.GetEntity<PlayerAlias>();

                    if (alias == null)
                        yield break;

                    foreach (var player in alias.Players)
                        yield return player;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsPlayerUncached(string nickname)
        {
            if (!this.IsAlias)
                return this.SinglePlayer.Nickname == nickname;

            // Goes through AliasUncached, so an Id with no stored alias throws.
            return this.AliasUncached.Contains(nickname);
        }

        /// <summary>
        /// An aliasId of zero produces a single-player key with no player set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerAliasKey FromAlias(int aliasId)
        {
            return new PlayerAliasKey()
            {
                AliasId = aliasId
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerAliasKey FromSinglePlayer(NicknameRoom player)
        {
            return new PlayerAliasKey()
            {
                SinglePlayer = player
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerAliasKey FromSinglePlayer(string nickname, Rooms room)
        {
            return new PlayerAliasKey()
            {
                SinglePlayer = new NicknameRoom()
                {
                    Nickname = nickname,
                    Room = room
                }
            };
        }
    }

    public static class PlayerAliasKeyExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerAliasKey ToPlayerAliasKey(this string nickname, Rooms room)
        {
            return new PlayerAliasKey()
            {
                SinglePlayer = nickname.ToNicknameRoom(room)
            };
        }
    }

    public class PlayerAliasKeyFocusedPlayerProvider : IFocusedPlayerProvider
    {
        public PlayerAliasKey PlayerAliasKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        List<NicknameRoom> _possibilities { get; set; }

        /// <summary>
        /// The candidates are the key's players, read once here.
        /// </summary>
        public PlayerAliasKeyFocusedPlayerProvider(PlayerAliasKey playerAliasKey)
        {
            PlayerAliasKey = playerAliasKey;
            _possibilities = playerAliasKey.PlayersEnumerated.ToList();
        }

        /// <summary>
        /// Returns the first candidate seated in this hand in the same room, or the default when
        /// none matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NicknameRoom GetFocusedPlayer(Hand hand)
        {
            return this._possibilities
                .FirstOrDefault(x=>x.Room == hand.Room && hand.Players.Any(y=>y.Nickname == x.Nickname));
        }
    }
}
