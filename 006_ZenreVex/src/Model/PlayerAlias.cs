/*
 * Groups several nickname/room pairs under one named alias entity that protobuf serializes. It
 * answers lookups by nickname or by pair, gives a display string, and returns the shared room when
 * all members are in the same one.
 */
using Common;
using ZenreVex.Poker;
using ZenreVex.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    [ProtoBuf.ProtoContract]
    public class PlayerAlias : MultiEntity, IPlayersProvider, IEquatable<PlayerAlias>
    {
        [ProtoBuf.ProtoMember(1)]
        public List<NicknameRoom> Players = new List<NicknameRoom>();

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public bool IntegrateIntoHud;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(PlayerAlias other)
        {
            // Identity is the Id alone, and other must not be null.
            return other.Id == this.Id;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(string nickname)
        {
            // Matches the nickname in any room.
            return this.Players.Any(x => x.Nickname == nickname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(NicknameRoom player)
        {
            return this.Players.Contains(player);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            int cnt = this.Players.Count();

            // A one-member alias shows just its name; any other count, zero included, shows as
            // "Name (3)" for three members.
            if (cnt == 1)
                return this.Name;

            return string.Format("{0} ({1})", this.Name, this.Players.Count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rooms? GetRoom()
        {
            // An empty list gives zero distinct rooms and so null, as do members spread over two
            // or more rooms.
            if (Players.Select(x=>x.Room).Distinct().Count() == 1)
                return Players.First().Room;

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<NicknameRoom> GetPlayers()
        {
            // Duplicates are dropped according to NicknameRoom's own equality.
            return this.Players.Distinct();
        }
    }
}
