/*
 * Holds the live state of one hand: a HandInfo and a StreetFrame built together from a parsed Hand
 * by FromHand, plus pot frames and a completion flag. Every player lookup, enumeration and removal
 * goes through the StreetFrame's PlayerFramesSet, so StreetFrame must be assigned before any of
 * these members are used. The Find methods hand back whatever the set returns, while the Get
 * methods throw InvalidOperationException when that result is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess;
using JalriVo.Common;

namespace ZenreVex.Live
{
    public class HandFrame
    {
        public HandInfo HandInfo;

        public StreetFrame StreetFrame;

        public PotFrame Pot;

        public PotFrame PotFrame;

        public bool IsCompleted;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerFrame FindPlayerFrame(int seatNmb)
        {
            return StreetFrame.PlayerFramesSet.FindPlayerFrame(seatNmb);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerFrame FindPlayerFrame(string nickname)
        {
            return StreetFrame.PlayerFramesSet.FindPlayerFrame(nickname);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerFrame GetPlayerFrame(int seatNmb)
        {
            PlayerFrame playerFrame = StreetFrame.PlayerFramesSet.FindPlayerFrame(seatNmb);
            // A null result means no player frame matches the seat in the current street frame;
            // throwing here surfaces the missing seat at the lookup itself rather than at a later
            // dereference.
            if (playerFrame == null)
                throw new InvalidOperationException($"Player on seat {seatNmb} not found in the frame");
            return playerFrame;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerFrame GetPlayerFrame(string nickname)
        {
            PlayerFrame playerFrame = StreetFrame.PlayerFramesSet.FindPlayerFrame(nickname);
            if (playerFrame == null)
                throw new InvalidOperationException($"Player with nickname \"{nickname}\" not found in the frame");
            return playerFrame;
        }

        public IEnumerable<PlayerFrame> PlayerFrames
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StreetFrame.PlayerFramesSet.PlayerFrames; }
        }

        public PlayerFrame Dealer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns null if no player is flagged as dealer; if several are flagged, the
                // first in the set's order is returned.
                return StreetFrame.PlayerFramesSet.PlayerFrames.FirstOrDefault(x => x.Player.IsDealer);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandFrame FromHand(Hand hand)
        {
            // Only HandInfo and StreetFrame are filled in, so Pot and PotFrame start as null and
            // IsCompleted as false.
            return new HandFrame() {HandInfo = HandInfo.FromHand(hand), StreetFrame = StreetFrame.FromHand(hand)};
        }

        public IEnumerable<PlayerFrame> EnumeratePlayersAfterDealer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Sorting by seat number puts the frames in table order, and the dealer's index in
                // that sorted list is what RoundEnumerateNext receives.
                var list = StreetFrame.PlayerFramesSet.PlayerFrames.OrderBy(x => x.Player.SeatNmb).ToList();
                return list.RoundEnumerateNext(list.IndexOf(x => x.Player.IsDealer));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePlayer(PlayerInfo player)
        {
            // The other members read the same PlayerFramesSet, so whatever this call changes is
            // reflected in later lookups, PlayerFrames, Dealer and EnumeratePlayersAfterDealer.
            StreetFrame.PlayerFramesSet.RemovePlayer(player);
        }
    }
}
