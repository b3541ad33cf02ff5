/*
 * Holds one row of hand counts and winnings for either a single player or an alias group; AliasId
 * tells them apart. HandsCount sums the cash and tournament hand counts of WinningsSummary, and
 * Add merges another row's winnings into this one. PlayerAliasKey and PlayerTitle turn the same
 * two fields into a key and a display name, looking the alias up by id when AliasId is non-zero.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Collections.Generic;

namespace ZenreVex.Database
{
    public class PlayerHandsData
    {
        NicknameRoom _player;
        PlayerWinningsSummary _pavm;
        /// <summary>
        /// > 0, если игрок является псевдонимом
        /// </summary>
        public int AliasId;

        /// <summary>
        /// ignored when alias
        /// </summary>
        public NicknameRoom Player
        {
            get { return this._player; }
            set { this._player = value; }
        }

        public int HandsCount
        {
            get
            {
                // A row with no summary yet counts as zero hands rather than failing.
                if (WinningsSummary == null) return 0;
                return WinningsSummary.CashWinData.HandsCount + WinningsSummary.TournamentsWinData.HandsCount;
            }
        }

        public PlayerWinningsSummary WinningsSummary
        {
            get => _pavm;
            set => _pavm = value;
        }

        public PlayerAliasKey PlayerAliasKey
        {
            get
            {
                PlayerAliasKey playerAliasKey = new PlayerAliasKey();
                playerAliasKey.AliasId = this.AliasId;
                playerAliasKey.SinglePlayer = this.Player;
                return playerAliasKey;
            }
        }

        public bool IsAlias => AliasId != 0;

        public List<NicknameRoom> GetAliasPlayers => AliasId.GetEntityOrThrow<PlayerAlias>().Players;

        /// <summary>
        /// if not alias then Player value
        /// </summary>
        public string PlayerTitle
        {
            get
            {
                if (!IsAlias) return Player.Nickname;
                return AliasId.GetEntityOrThrow<PlayerAlias>().Name;
            }
        }

        public PlayerHandsData Add(PlayerHandsData data)
        {
            if (this.WinningsSummary == null)
            {
                // The first merge takes the source's summary through Clone, or null if the source
                // has none, so the next Add lands in this branch again.
                this.WinningsSummary = data.WinningsSummary?.Clone();
            }
            else
            {
                // Later merges add cash and tournament data separately into the summary already
                // held.
                this.WinningsSummary.CashWinData.Add(data.WinningsSummary.CashWinData);
                this.WinningsSummary.TournamentsWinData.Add(data.WinningsSummary.TournamentsWinData);
            }
            // Returns this so merges can be chained or used as an aggregate step.
            return this;
        }
    }
}
