using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using CalsaLia;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using JalriVo.Common;

// ReSharper disable InvokeAsExtensionMethod

namespace ZenreVex.Live
{
    /// <summary>
    /// Represents players states with positions and other variables inside in the specific time moment.
    /// </summary>
    public class PlayersStatesSetLive
    {
        private List<PlayerStateLive> _playerStates;

        public int ActivePlayersCount;

        /// <summary>
        /// Create PlayersStatesSetLive from initial hand frame.
        /// </summary>
        public static PlayersStatesSetLive FromInitialHandFrame(HandFrame handFrame)
        {
            if (handFrame == null) throw new ArgumentNullException("handFrame");
            if (handFrame.StreetFrame == null) throw new ArgumentException(String.Format("{0} can't be null", "StreetFrame"), "handFrame");
            if (handFrame.StreetFrame.PlayerFramesSet == null) throw new ArgumentException(String.Format("{0} can't be null", "PlayerFramesSet"));

            var pss = new PlayersStatesSetLive
            {
                ActivePlayersCount = handFrame.PlayerFrames.Count(),
            };
            pss._playerStates = handFrame.StreetFrame.PlayerFramesSet.PlayerFrames.ToList(PlayerStateLive.FromInitialPlayerFrame);

            // Positions must be filled before sorting, because sorting uses them.
            pss.FillPositions(handFrame.Dealer?.Player.SeatNmb, handFrame.HandInfo.HasStraddle, handFrame.HandInfo.TableSize);
            // Sort players by positions
            pss.SortPlayers(handFrame.StreetFrame.Street);

            return pss;
        }

        public PlayerInfo LastActedPlayer { get; set; }

        public PlayerInfo LastActedPlayerOnStreet { get; set; }

        public double PotInCenter
        {
            // This sums only bets on the current street. HandleDeal zeroes them, so earlier
            // streets are not included.
            get { return _playerStates.Sum(x => x.BetAmount); }
        }

        /// <summary>
        /// Get <see cref="PlayerStateLive"/>, which has given seat number. Throws an exception of player was not found.
        /// </summary>
        public PlayerStateLive GetPlayerState(int seatNmb)
        {
            var playerState = _playerStates.FirstOrDefault(x => x.PlayerInfo.SeatNmb == seatNmb);
            if (playerState == null)
                throw new InvalidOperationException(string.Format("Player at seatNmb = {0} not found", seatNmb));
            return playerState;
        }

        /// <summary>
        /// Get <see cref="PlayerStateLive"/>, which has given nickname. Throws an exception of player was not found.
        /// </summary>
        public PlayerStateLive GetPlayerState(string nickname)
        {
            var playerState = _playerStates.FirstOrDefault(x => x.PlayerInfo.Nickname == nickname);
            if (playerState == null)
                throw new InvalidOperationException(string.Format("Player with nickname = {0} not found", nickname));
            return playerState;
        }

        /// <summary>
        /// Get <see cref="PlayerStateLive"/>, which has given seat number. Returns null if player was not found.
        /// </summary>
        public PlayerStateLive FindPlayerState(int seatNmb)
        {
            return _playerStates.FirstOrDefault(x => x.PlayerInfo.SeatNmb == seatNmb);
        }

        /// <summary>
        /// Returns all <see cref="PlayerStateLive"/>s, exept one with given <see cref="PlayerInfo"/>. Equivalency of <see cref="PlayerInfo"/>s is checked with <see cref="PlayerInfo.IsSame"/>.
        /// </summary>
        public IEnumerable<PlayerStateLive> PlayerStatesExcept(PlayerInfo player)
        {
            return _playerStates.Where(x => !x.PlayerInfo.IsSame(player));
        }

        /// <summary>
        /// Returns all <see cref="PlayerStateLive"/>s, exept one with given <see cref="PlayerStateLive"/>. Equivalency of <see cref="PlayerStateLive"/>s is checked with <see cref="PlayerInfo.IsSame"/>.
        /// </summary>
        public IEnumerable<PlayerStateLive> PlayerStatesExcept(PlayerStateLive player)
        {
            return _playerStates.Where(x => !x.PlayerInfo.IsSame(player.PlayerInfo));
        }

        /// <summary>
        /// Returns player marked as Hero, empty chair or null if hero was not found.
        /// </summary>
        public PlayerInfo Hero
        {
            get { return _playerStates.FirstOrDefault(x => x.PlayerInfo.IsHero)?.PlayerInfo; }
        }

        public IEnumerable<PlayerStateLive> EnumeratePlayerStates
        {
            get { return _playerStates; }
        }

        public PlayersStatesSetLive SetPlayerStates(List<PlayerStateLive> playerStates, Streets street)
        {
            // The given list becomes the internal list and is re-sorted for the given street.
            _playerStates = playerStates;
            SortPlayers(street);
            return this;
        }

        /// <summary>
        /// Sorting by position gives acting order. The postflop comparer needs ActivePlayersCount,
        /// so that count must be set before sorting.
        /// </summary>
        private void SortPlayers(Streets street)
        {
            IComparer<Positions> comparer;
            if (street != Streets.Preflop)
                comparer = new PositionsPostflopComparer(ActivePlayersCount);
            else
                comparer = new PositionsPreflopComparer();
            _playerStates.SortBy(x => x.PlayerInfo.Position, comparer);
        }

        public bool IsBlindsAndPositionsFilled()
        {
            bool foundDealer = false;
            bool foundBb = false;
            bool foundSb = false;
            int undefinedPositionCount = 0;

            foreach (var playerState in _playerStates)
            {
                if (playerState.PlayerInfo.IsDealer)
                {
                    foundDealer = true;
                }
                if (playerState.PlayerInfo.PostedBigBlind)
                {
                    foundBb = true;
                }
                if (playerState.PlayerInfo.PostedSmallBlind)
                {
                    foundSb = true;
                }
                if (playerState.PlayerInfo.Position == Positions.None)
                {
                    undefinedPositionCount++;
                    // One player without a position is allowed. Two or more mean positions were
                    // never filled.
                    if (undefinedPositionCount >= 2)
                        return false;
                }
            }

            // Blinds and positions count as filled only if a dealer, a small blind and a big blind
            // were all seen.
            return foundDealer && foundBb && foundSb;
        }

        /// <summary>
        /// Finds player state to action next.
        /// Returns null if there is no one to act (f.e. all players are all-ined or left the tabele)
        /// or street betting action was capped.
        /// </summary>
        public PlayerStateLive FindNextPlayerStateToAct()
        {
            // Nobody has acted yet on this street, so the first active player in sorted order is
            // next.
            if (LastActedPlayerOnStreet == null)
                return _playerStates.FirstOrDefault(x => x.IsActive);
            if (IsActionCapped())
                return null;
            // The search starts from the last actor's index in acting order and takes the first
            // active player from there.
            return _playerStates.RoundEnumerateNext(_playerStates.IndexOf(x => x.PlayerInfo.IsSame(LastActedPlayerOnStreet)))
                .FirstOrDefault(x => x.IsActive);
        }

        /// <summary>
        /// Enumerate all next players to act. Returns empty enumerable if there is no one to act (f.e. all players are all-ined or left the tabele)
        /// or street betting action was capped.
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumerateNextPlayersToAct()
        {
            if (LastActedPlayerOnStreet == null)
                return _playerStates.Where(x => x.IsActive);
            if (IsActionCapped())
                return Enumerable.Empty<PlayerStateLive>();

            return _playerStates
                .RoundEnumerateNext(_playerStates.IndexOf(x => x.PlayerInfo.IsSame(LastActedPlayerOnStreet)))
                .Where(x => x.IsActive);
        }

        /// <summary>
        /// Enumerate all next players to act, including NextStreet. Returns all active players if nobody acted on the street
        /// or street betting action was capped.
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumerateNextPlayersToActIncludingNextStreet()
        {
            // When the street is over, this returns every active player in order, as if the next
            // street had begun.
            if (LastActedPlayerOnStreet == null || IsActionCapped())
                return _playerStates.Where(x => x.IsActive);

            return _playerStates
                .RoundEnumerateNext(_playerStates.IndexOf(x => x.PlayerInfo.IsSame(LastActedPlayerOnStreet)))
                .Where(x => x.IsActive);
        }

        /// <summary>
        /// Returns all players, to act until given player by nickname.
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumerateNextPlayersToActUntil(string nickname)
        {
            // The named player is not yielded. If that nickname is not among the next actors, all
            // of them are returned.
            foreach (var playerState in this.EnumerateNextPlayersToAct())
            {
                if (playerState.PlayerInfo.Nickname == nickname)
                    break;
                yield return playerState;
            }
        }

        /// <summary>
        /// Enumerate all next players to act after given.
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumeratePlayersToActAfter(PlayerInfo player)
        {
            if (player == null) throw new ArgumentNullException("player");
            if (IsActionCapped())
                return Enumerable.Empty<PlayerStateLive>();

            // Inactive players are included here, unlike FindPlayerToActAfter.
            return _playerStates
                .RoundEnumerateNext(_playerStates.IndexOf(x => x.PlayerInfo.IsSame(player)));
        }


        /// <summary>
        /// Enumerate all active players, seated in the acting order before the given.
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumerateActivePlayersToActBefore(PlayerInfo player)
        {
            // Players are yielded in acting order until the given player. If that player is not
            // found, every active player is returned.
            foreach (var playerState in _playerStates.Where(x => x.IsActive))
            {
                if (playerState.PlayerInfo.IsSame(player))
                    yield break;

                yield return playerState;
            }
        }

        /// <summary>
        /// Finds next player to act after given player.
        /// Returns null if action is capped.
        /// Returns null if there is no one to act (f.e. all players are all-
        /// ined or left the tabele) or street betting action was capped.
        /// </summary>
        public PlayerStateLive FindPlayerToActAfter(PlayerInfo player)
        {
            if (player == null) throw new ArgumentNullException("player");

            if (IsActionCapped())
                return null;

            return _playerStates.RoundEnumerateNext(_playerStates.IndexOf(x => x.PlayerInfo.IsSame(player)))
                .FirstOrDefault(x => x.IsActive);
        }

        /// <summary>
        /// Determines whether street betting had ended.
        /// If all active players acted and matched the highest bet it returns True.
        /// If nobody acted on the street it returns True only when one active player remains.
        /// Otherwise false.
        /// </summary>
        public bool IsActionCapped()
        {
            // Bets are doubles, so a player counts as matching the top bet when within 0.001 of
            // it. Max throws on an empty list, so at least one player state must exist.
            var maxBetAmount = _playerStates.Max(x => x.BetAmount);
            // Every active player must have acted on this street and matched the top bet. An
            // uncalled blind alone does not close the street, because blinds are not street
            // actions.
            if (_playerStates.Where(x => x.IsActive)
                .All(x => x.LastActionOnStreet.HasValue && x.BetAmount >= maxBetAmount - 0.001))
                return true;

            // Someone acted but not everyone has matched yet, so betting is still open.
            if (!_playerStates.All(x => !x.LastActionOnStreet.HasValue))
                return false;

            // Nobody has acted on this street, so betting is over only when a single active player
            // is left.
            return _playerStates.Count(x => x.IsActive) == 1;
        }

        /// <summary>
        /// Handles deal event for given street.
        /// </summary>
        public void HandleDeal(Streets streets)
        {
            // Only street-level state is cleared. LastActedPlayer and LastAction survive across
            // streets.
            LastActedPlayerOnStreet = null;

            foreach (var playerState in _playerStates)
            {
                playerState.LastActionOnStreet = null;
                playerState.BetAmount = 0;
            }

            // Acting order changes from the preflop comparer to the postflop one at the flop. Turn
            // and river keep the flop order, so no re-sort is needed there.
            if (streets == Streets.Flop)
            {
                SortPlayers(streets);
            }
        }

        public void HandleAction(ActionLive actionLive)
        {
            // The actor is looked up by seat, and this throws if that seat has no player state.
            PlayerStateLive playerState = GetPlayerState(actionLive.Player.SeatNmb);
            double betAmount = actionLive.Amount;

            // A raise amount is the player's new total bet on the street, so only the difference
            // is taken from the stack. For example, 2 already in and a raise to 6 moves 4 chips.
            if (actionLive.Type == ActionTypes.Raise)
                betAmount -= playerState.BetAmount;

            // The 0.001 tolerance absorbs rounding, so the stack may end slightly below zero but
            // never by more than that.
            if (playerState.Stacksize - betAmount < -0.001)
                throw new InvalidOperationException(String.Format("Remained stacksize {0} is less then amount invested by action {1}", playerState.Stacksize, betAmount));
            playerState.Stacksize -= betAmount;
            playerState.BetAmount += betAmount;
            playerState.LastActionOnStreet = actionLive.Type;
            playerState.LastAction = actionLive.Type;
            LastActedPlayer = playerState.PlayerInfo;
            LastActedPlayerOnStreet = playerState.PlayerInfo;
        }

        /// <summary>
        /// Fill positions of players
        /// </summary>
        public void FillPositions(int? dealerSeatNmb, bool hasStraddle, int tableSize)
        {
            // Without a dealer seat, positions cannot be derived, and the existing values stay.
            if (!dealerSeatNmb.HasValue)
                return;

            // Positions are recomputed only when at least two players lack one, so an already
            // filled table is left alone.
            if (!_playerStates.CountAtLeast(2, x => x.Position == Positions.None))
                return;

            PositionsHelper.FillPositions(_playerStates, dealerSeatNmb.Value, hasStraddle, tableSize);
        }

        public void CompareOrThrow(PlayersStatesSetLive other)
        {
            if (this.ActivePlayersCount != other.ActivePlayersCount)
                throw new InvalidHandDataException(string.Format("Failed to compare {0}: {1}", nameof(PlayersStatesSetLive), "TableSize"));

            // Equals is null-aware here, so two null last actors count as equal.
            if (!Equals(LastActedPlayer, other.LastActedPlayer))
                throw new InvalidHandDataException(string.Format("Failed to compare {0} by LastActedPlayer: {1} vs. {2}", nameof(PlayersStatesSetLive), LastActedPlayer,
                    other.LastActedPlayer));
            if (!Equals(LastActedPlayerOnStreet, other.LastActedPlayerOnStreet))
                throw new InvalidHandDataException(string.Format("Failed to compare {0} by LastActedPlayerOnStreet: {1} vs. {2}", nameof(PlayersStatesSetLive), LastActedPlayerOnStreet,
                    other.LastActedPlayerOnStreet));

            if (this._playerStates.Count != other._playerStates.Count)
                throw new InvalidHandDataException(string.Format("Failed to compare {0}: {1}", nameof(PlayersStatesSetLive), "PlayerStates.Count"));
            // The comparison is by index, so both sets must be sorted the same way for equal
            // states to match.
            for (int i = 0; i < this._playerStates.Count; i++)
                if (!this._playerStates[i].Equals(other._playerStates[i]))
                    throw new InvalidHandDataException(string.Format("Failed to compare {0} #{1}: {2} vs. {3}", nameof(PlayersStatesSetLive), i, this._playerStates[i],
                        other._playerStates[i]));
        }

        public void RemoveLeftPlayers(HandFrame handFrame)
        {
            // A player is dropped when the frame no longer has that nickname, so matching depends
            // on nicknames staying stable.
            _playerStates.RemoveAll(x => handFrame.FindPlayerFrame(x.PlayerInfo.Nickname) == null);
        }
    }
}
