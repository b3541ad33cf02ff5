namespace ZenreVex.Hud
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ClientServerCommon;
    using global::Common;
    using ZenreVex.Model;
    using ZenreVex.ParseAndProcess;
    using ZenreVex.Poker;

    /// <summary>
    /// Builds the hand a table is playing from the dynamic messages one helper program sends for
    /// it: the StartHand (stakes, table size, seats and positions) begins a hand, and the actions
    /// and deals of the same game number are added to it street by street. The table's details
    /// (name, tourney, fast-fold, cap, limit, game) come from its window title, read once a hand.
    /// Each call gives a new, unprocessed hand of all the messages so far.
    /// </summary>
    public class HandFromMessageManager
    {
        private readonly Rooms _room;
        private readonly SideSoftware _sideSoftware;
        private readonly IHeronameProvider _heronameProvider;
        private readonly ITableTitleDataHelper _tableTitleDataHelper;
        private readonly IVerifyTableTitle _verifyTableTitle;
        private readonly object _sync = new object();

        private List<IDynamicMessageData> _messages;
        private DateTime _startedAt;
        private string _tableTitle;
        private TableTitleData _tableTitleData;

        public HandFromMessageManager(Rooms room, SideSoftware sideSoftware, IHeronameProvider heronameProvider,
            ITableTitleDataHelper tableTitleDataHelper, IVerifyTableTitle verifyTableTitle)
        {
            _room = room;
            _sideSoftware = sideSoftware;
            _heronameProvider = heronameProvider;
            _tableTitleDataHelper = tableTitleDataHelper;
            _verifyTableTitle = verifyTableTitle;
        }

        /// <summary>
        /// Null for the messages of a hand whose StartHand this manager has not had, and for a
        /// table the licence service puts out of the licence's limits.
        /// </summary>
        public Hand GetHand(DynamicMessagesSequence msg)
        {
            lock (_sync)
            {
                if (msg.IsStarupMessage)
                {
                    _messages = new List<IDynamicMessageData>();
                    _startedAt = DateTime.Now;
                    ReadTableTitle(msg.TableHwnd);
                }
                else if (_messages == null || _messages[0].GameNumber != msg.GameNumber)
                {
                    return null;
                }

                _messages.AddRange(msg.Messages);

                if (_tableTitleData != null && _tableTitleData.IsOutOfLicenseLimits)
                    return null;

                return BuildHand(msg);
            }
        }

        private void ReadTableTitle(IntPtr tableHwnd)
        {
            _tableTitle = null;
            _tableTitleData = null;
            if (_tableTitleDataHelper == null)
                return;

            _tableTitle = new TableTitleReader().ReadTitleUntilVerified(() => WinApiHelper.GetWindowTitle(tableHwnd), _verifyTableTitle);
            if (_verifyTableTitle.Verify(_tableTitle))
                _tableTitleData = _tableTitleDataHelper.GetData(_tableTitle);
        }

        private Hand BuildHand(DynamicMessagesSequence msg)
        {
            var start = (StartHandMessageData)_messages[0];
            var players = start.Players.Select(ToPlayerInHand).ToList();
            var heroname = start.Heroname ?? _heronameProvider?.GetHeroname(_room, players.Select(x => x.Nickname).ToList());
            var hero = players.FirstOrDefault(x => x.Nickname == heroname);
            var title = _tableTitleData ?? new TableTitleData();

            var hand = new Hand
            {
                Room = _room,
                HhFormatRoom = _room,
                SideSoftware = _sideSoftware,
                GameNumber = start.GameNumber,
                TableHwnd = start.TableHwnd,
                TableSize = start.TableSize,
                SBAmount = start.SBAmount,
                BBAmount = start.BBAmount,
                Ante = start.Ante,
                DatePlayed = _startedAt,
                IsDynamic = true,
                IsStartupDynamicHand = msg.IsStarupMessage,
                DynamicMessage = msg,
                TableTitle = _tableTitle,
                TableName = title.TableName,
                IsTourney = title.IsTourney,
                IsZoom = title.IsZoom,
                IsCap = title.IsCap,
                IsLimit = title.IsLimit,
                IsOmaha = title.IsOmaha,
                // Omaha is always played pot limit, as in parsed hands.
                IsPotLimit = title.IsPotLimit || title.IsOmaha,
                Currency = title.IsTourney ? Currencies.Chips : Currencies.Dollar,
                TournamentInfo = title.IsTourney
                    ? new HandTournamentInfo { BuyIn = (title.BuyinInCents ?? 0) / 100, Currency = Currencies.Dollar, TableSize = start.TableSize }
                    : null,
                Players = players,
                Heroname = hero?.Nickname,
                HasHero = hero != null,
                HeroPlayer = hero,
                StreetDatas = GetStreets()
            };
            hand.GameTypeOption = GameTypeHelper.GetGameTypeOption(hand) ?? GameTypeOption.Unrecognized;

            return hand;
        }

        /// <summary>
        /// The blinds are posted by the players the StartHand puts on the blinds' positions.
        /// </summary>
        private static PlayerInHand ToPlayerInHand(PlayerMessageData player)
        {
            return new PlayerInHand
            {
                Nickname = player.Nickname,
                SeatNmb = player.SeatNmb,
                InitialStacksize = player.InitialStacksize,
                Position = player.Position,
                IsSittingOut = player.IsSittingOut,
                PostedBigBlindFirst = player.Position == Positions.BB,
                PostedSmallBlindFirst = player.Position == Positions.SB,
                IsDealer = player.Position == Positions.BTN,
                TournamentInfo = new PlayerHandTournamentInfo()
            };
        }

        /// <summary>
        /// Preflop, then one street per deal with the cards dealt on it; each action goes to the
        /// street last dealt. A street dealt again (a repeated message) adds nothing.
        /// </summary>
        private List<StreetData> GetStreets()
        {
            var streets = new List<StreetData> { new StreetData { Street = Streets.Preflop } };
            foreach (var message in _messages.Skip(1))
            {
                var street = streets.Last();
                if (message is DealMessageData deal && deal.Street > street.Street)
                {
                    streets.Add(new StreetData
                    {
                        Street = deal.Street,
                        StreetBoardCards = deal.NewBoardCards,
                        BoardCards = (street.BoardCards ?? new List<Card>()).Concat(deal.NewBoardCards).ToList(),
                        BoardStreetCard = deal.Street > Streets.Flop ? deal.NewBoardCards.LastOrDefault() : null
                    });
                }
                else if (message is ActionMessageData action)
                {
                    street.Actions.Add(ActionInHand.FromParsedData(new ActionParsedData
                    {
                        Nickname = action.Nickname,
                        Type = action.ActionType,
                        Amount = action.BetAmount,
                        Street = street.Street
                    }));
                }
            }

            return streets;
        }
    }
}
