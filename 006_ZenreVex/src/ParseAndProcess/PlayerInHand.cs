using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using JalriVo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DynamicAttribute = ZenreVex.Common.DynamicAttribute;

namespace ZenreVex.ParseAndProcess
{
    public class PlayerInHand : IEquatable<string>
    {
        [Initial]
        public string Nickname { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NicknameRoom ToNicknameRoom(Rooms room) => new NicknameRoom()
        {
            Nickname = Nickname,
            Room = room,
        };

        [Initial]
        public bool IsCardsKnown => PocketCards != null;

        [Final]
        public bool WentToSd { get; set; }
        [Initial]
        public IPocketCards PocketCards { get; set; }
        public PocketCardsHoldem PocketCardsHoldem
        {
            get
            {
                // Unknown cards give null rather than an exception; only a non-holdem card set
                // throws.
                if (PocketCards == null)
                    return null;
                if (PocketCards is PocketCardsHoldem)
                    return (PocketCardsHoldem)PocketCards;
                throw new InvalidOperationException("Can't get pocket holdem cards from the omaha player");
            }
        }
        /// <summary>
        /// How many money player had after buyin, before posting blinds or actions
        /// Do NOT take into account imidiate stack update (PostedSmallBlind, PostedBigBlindOutOfQueue etc.)
        /// </summary>
        [Initial]
        public double InitialStacksize { get; set; }
        /// <summary>
        /// How many bbs player had after buyin, before posting blinds or actions
        /// Do NOT take into account imidiate stack update (PostedSmallBlind, PostedBigBlindOutOfQueue etc.)
        /// </summary>
        [Initial]
        public double InitialStacksizeInBB { get; set; }
        /// <summary>
        /// How many money player had after buyin, before posting blinds or actions
        /// Do NOT take into account imidiate stack update (PostedSmallBlind, PostedBigBlindOutOfQueue etc.)
        /// </summary>
        [Initial]
        public double InitialStacksizeInM { get; set; }
        /// <summary>
        /// How many money player had after buyin, BUT including equity if the hand was all-in
        /// This is calculated inside the Hand class
        /// </summary>
        [Initial]
        public double EffInitialStacksize { get; set; }
        /// <summary>
        /// How many bbs player had after buyin, BUT including equity if the hand was all-in
        /// This is calculated inside the Hand class
        /// </summary>
        [Initial]
        public double EffInitialStacksizeInBB { get; set; }
        /// <summary>
        /// How many money player had after buyin, BUT including equity if the hand was all-in
        /// This is calculated inside the Hand class
        /// </summary>
        [Initial]
        public double EffInitialStacksizeInM { get; set; }
        [Initial]
        public double StacksizeOnHandsEnd { get; set; }
        [Dynamic]
        public double StacksizeInBBDynamic;
        [Dynamic]
        public double EffStacksizeInBBDynamic;
        [Dynamic]
        public double? EffStacksizeVsHeroInBBDynamic;
        [Initial]
        public double EffInitialStackVsHero { get; set; }
        /// <summary>
        /// For heads up = Min (player stack, hero stack)
        /// For multiway hand: Min (player stack, effective stack of players in hand)
        /// </summary>
        [Initial]
        public double EffInitialStackVsHeroInBB { get; set; }
        [Initial]
        public double EffInitialStackVsHeroInM { get; set; }

        [Initial]
        public double EffStackAmongNextPlayers { get; set; }
        [Initial]
        public double EffStackAmongNextPlayersInBB { get; set; }
        [Initial]
        public double EffStackAmongNextPlayersInM { get; set; }
        [Final]
        public Positions EstimatedPositionInNextHand { get; set; }
        /// <summary>
        /// Return stacksize before hand AND before potential all-in equity reeval
        /// </summary>
        public double StacksizeDynamic => InitialStacksize - InvestmentInHand;
        /// <summary>
        /// Money that was returned to player
        /// </summary>
        [Dynamic]
        public double UncalledBet { get; set; }
        [Dynamic]
        public bool DidVpip { get; set; }
        [Dynamic]
        public bool FoldedBeforeShowdown { get; set; }
        [Initial]
        public Positions Position { get; set; }
        [Initial]
        public int SeatNmb { get; set; }
        [Initial]
        public int PositionIndex { get; set; }
        [Initial]
        public int PreflopCardsNmb { get; set; }
        [Dynamic]
        public Streets LastActionStreet { get; set; }
        [Dynamic]
        public Streets LastSeenStreet { get; set; }
        [Dynamic]
        public Dictionary<Streets, string> ActionStamps { get; set; }
        [Final]
        public bool IsWinner { get; set; }
        [Initial]
        public bool IsHero { get; set; }

        public bool IsDoingVpip { get; set; }
        [Initial]
        public bool IsInPositionToHeroInNextHand { get; set; }
        [Final]
        public bool IsInPosistionToHeroPreflopNextHand { get; set; }
        /// <summary>
        /// Regular players are the players who are not posting blinds out of turn
        /// </summary>
        [Initial]
        public bool IsReg { get; set; }
        [Dynamic]
        public bool SawFlop { get; set; }
        [Dynamic]
        public int BetRaiseCount { get; set; }
        [Dynamic]
        public int CallCount { get; set; }
        [Dynamic]
        public int CallFoldCount { get; set; }

        /// <summary>
        /// He did at least one action and is in position to hero since then
        /// </summary>
        [Initial]
        public bool IsInPositionToHero { get; set; }
        /// <summary>
        /// He did at least one preflop action and is in position to hero since then
        /// </summary>
        [Initial]
        public bool IsInPosistionToHeroPreflop { get; set; }

        [Initial]
        public bool IsSittingOut { get; set; }
        [Initial]
        public bool PostedBigBlindFirst { get; set; }
        [Initial]
        public bool PostedSmallBlindFirst { get; set; }
        [Initial]
        public bool PostedBigBlindOutOfQueue { get; set; }
        [Initial]
        public bool PostedSmallBlindOutOfQueue { get; set; }
        [Initial]
        public double PostedBigBlindAmount { get; set; }
        [Initial]
        public double PostedSmallBlindAmount { get; set; }
        [Initial]
        public double PostedAnteAmount { get; set; }
        [Final]
        public double ReturnedBet { get; set; }
        /// <summary>
        /// Estimated stack after all current actions and AA equity reevaluation
        /// </summary>
        [Final]
        public double EstimatedInitialStackInNextHand { get; set; }
        [Final]
        public double EstimatedInitialStackInNextHandInBB { get; set; }
        [Final]
        public double EstimatedInitialStackInNextHandInM { get; set; }
        /// <summary>
        /// Estimated stack after all current actions and AA equity reeval
        /// Instead of stack value put eff stack value (= min(hero stack, stack for this player))
        /// </summary>
        [Final]
        public double EstimatedEffInitialStackInNextHand { get; set; }
        [Final]
        public double EstimatedEffInitialStackInNextHandInBB { get; set; }
        [Final]
        public double EstimatedEffInitialStackInNextHandInM { get; set; }

        [Dynamic]
        public double? EffStackOnFirstAction { get; set; }
        [Dynamic]
        public double? EffStackAmongVpipedOnFirstAction { get; set; }
        [Dynamic]
        public bool IsFolded { get; set; }
        [Dynamic]
        public bool OpenRaisedPreflop { get; set; }
        [Dynamic]
        public bool CalledOpenRaisePreflop { get; set; }
        [Dynamic]
        public bool Did3betPreflop { get; set; }
        [Dynamic]
        public bool Called3betPreflop { get; set; }
        [Dynamic]
        public bool WasHuOnFlop { get; set; }
        [Final]
        /// <summary>
        /// Amount won from uncalled bets, pots, side pots - at street end
        /// </summary>
        public double AmountWonInHand { get; set; }
        /// <summary>
        /// Amount won from hero (only in hero hand)
        /// </summary>
        [Final]
        public double AmountWonFromHero { get; set; }
        /// <summary>
        /// How much was invested into this hand
        /// </summary>
        [Dynamic]
        public double InvestmentInHand { get; set; }
        /// <summary>
        /// Investment net of the returned bet. Example: 10 invested with 4 returned gives 6.
        /// </summary>
        public double EffInvestmentInHand => InvestmentInHand - ReturnedBet;
        /// <summary>
        /// EV of all-in equity (or null if the hand is not goes all-in)
        /// </summary>
        [Final]
        public double? AllInEvInHand { get; set; }
        /// <summary>
        /// How much money did he win/lost comparing to the AA-eval of his hand (can be negative for negative EV hand that was lost anyway)
        /// </summary>
        [Final]
        public double AllInEvDiff { get; set; }
        /// <summary>
        /// Amount of rake taken from this player during hand (0 for zero-sum games rooms)
        /// </summary>
        [Final]
        public double RakePaid { get; set; }
        /// <summary>
        /// How much money did he won if the hand was etc River
        /// </summary>
        [Final]
        public double PotWonAtSd { get; set; }
        /// <summary>
        /// How much max money player can win during this hand
        /// </summary>
        [Final]
        public double MaxPotToWin { get; set; }
        /// <summary>
        /// Percent chance to win all-in pot IF pot is open (when this player is all-in & it's not the end of this street) (CALCULATED OUTSIDE OF HAND CLASS)
        /// </summary>
        [Final]
        public double? WinAllInChance { get; set; }

        [Initial]
        public bool IsFirstToActInHand;

        [Final]
        public Streets? AllinStreet { get; set; }
        /// <summary>
        /// True once AllinStreet is set, either by FillBlinds preflop or by later processing.
        /// </summary>
        public bool IsAllin => AllinStreet != null;
        /// <summary>
        /// For cashgames it's null and <see cref="IsAllin"/> == false for such player
        /// For tournaments it represents the last street when player risk 100% stack below pot
        /// </summary>
        public Streets? AlmostAllinStreet { get; set; }

        [Final]
        public PlayerHandTournamentInfo TournamentInfo { get; set; }

        [Dynamic]
        public PreflopActionRows PreflopActionRow { get; set; }
        [Dynamic]
        public PostflopActionRows FlopActionRow { get; set; }
        [Dynamic]
        public PostflopActionRows TurnActionRow { get; set; }
        [Dynamic]
        public PostflopActionRows RiverActionRow { get; set; }
        [Dynamic]
        public PreflopActionFacing PreflopActionFacing { get; set; }
        [Dynamic]
        public bool IsInPositionFlop { get; set; }
        [Dynamic]
        public bool IsOutOfPositionFlop { get; set; }

        public BaseStats BaseStats { get; set; }

        [Initial]
        public bool IsDealer { get; set; }
        [Initial]
        public bool PostedStraddle { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerInHand FromParsedData(PlayerParsedData data)
        {
            // Optional parsed values fall back to 0 or false, so a missing value reads as "nothing
            // returned, posted or won" rather than null.
            var player = new PlayerInHand
            {
                Nickname = data.Nickname,
                InitialStacksize = data.Stacksize, 
                SeatNmb = data.SeatNmb,
                PocketCards = data.PocketCards,
                IsHero = data.IsHero,
                ReturnedBet = data.ReturnedBet ?? 0,
                IsSittingOut = data.IsSittingOut ?? false,
                PostedSmallBlindFirst = data.PostedSmallBlind ?? false,
                PostedBigBlindFirst = data.PostedBigBlind ?? false,
                PostedBigBlindOutOfQueue = data.PostedBigBlindOutOfQueue ?? false,
                PostedSmallBlindOutOfQueue = data.PostedSmallBlindOutOfQueue ?? false,
                PostedStraddle = data.PostedStraddle,
                PotWonAtSd = data.PotWonAtSd ?? 0,
                TournamentInfo = PlayerHandTournamentInfo.FromParsedData(data.TournamentInfo),
                AmountWonInHand = data.AmountWon ?? 0,
            };
            // Stack sizes in big blinds and M, positions and effective stacks are not set here and
            // stay at defaults until filled elsewhere.
            return player;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double AmountToInvestIntoBlinds(Hand hand)
        {
            var investment = 0.0;
            // Posting the big blind first and out of queue counts the big blind once. Example: BB
            // 2, SB 1 with ante 0.2 gives 2.2 for the big-blind poster.
            if (PostedBigBlindFirst || PostedBigBlindOutOfQueue)
                investment += hand.BBAmount;
            if (PostedSmallBlindFirst || PostedSmallBlindOutOfQueue)
                investment += hand.SBAmount;
            // The straddle is added on top of any blind the player posted.
            if (PostedStraddle)
                investment += hand.Straddle;
            // Every player is charged the ante when the hand has one, whether or not they posted a
            // blind. Amounts are taken from the hand uncapped, unlike in FillBlinds.
            if (hand.HasAnte)
                investment += hand.Ante;
            return investment;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerInHand FromPlayerInfoLive(PlayerSeatInfoLive info)
        {
            // Live data sets IsDealer but carries no returned bet, winnings or tournament info;
            // those keep their defaults until set elsewhere.
            return new PlayerInHand
            {
                Nickname = info.Nickname,
                InitialStacksize = info.Stacksize,
                SeatNmb = info.SeatNmb,
                PocketCards = info.PocketCards.TryParsePocketCards(),
                IsHero = info.IsHero,
                PostedBigBlindFirst = info.PostedBigBlind,
                PostedSmallBlindFirst = info.PostedSmallBlind,
                PostedBigBlindOutOfQueue = info.PostedBigBlindOutOfQueue,
                PostedSmallBlindOutOfQueue = info.PostedSmallBlindOutOfQueue,
                PostedStraddle = info.PostedStraddle,
                IsDealer = info.IsDealer,
            };
        }

        /// <summary>
        /// Null when the cards are unknown.
        /// </summary>
        [Initial]
        public List<Card> ListCards => PocketCards?.Cards;

        public bool PostedAnyBlind
        {
            get
            {
                // Straddle and ante are not counted here; only the four blind flags are.
                if (PostedSmallBlindFirst
                    || PostedSmallBlindOutOfQueue
                    || PostedBigBlindFirst
                    || PostedBigBlindOutOfQueue)
                {
                    return true;
                }

                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetActionStamp(Streets street)
        {
            // A street with no stamp returns null. ActionStamps must be assigned before this call,
            // since no instance is created here.
            ActionStamps.TryGetValue(street, out var stamp);
            return stamp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogInitialState(Session ses)
        {
            // Logs only the members marked Initial, under the nickname with an "[Initial]" suffix.
            ses.LogObjectByAttrtibutes($"{Nickname}[Initial]", this, typeof(InitialAttribute));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogDynamicState(Session ses)
        {
            // Logs only the members marked Dynamic. Unmarked members such as BaseStats appear only
            // in LogFullObject.
            ses.LogObjectByAttrtibutes($"{Nickname}", this, typeof(DynamicAttribute));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogFinalState(Session ses)
        {
            // Logs only the members marked Final.
            ses.LogObjectByAttrtibutes($"{Nickname}", this, typeof(FinalAttribute));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogFullObject(Session ses)
        {
            ses.LogObject($"{Nickname}", this, null, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(string other)
        {
            return other == Nickname;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return Nickname;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FillBlinds(double sbAmount, double bbAmount, double ante)
        {
            // The stack left after the ante is what the blinds can draw on, clamped at zero.
            // Example: stack 1.5, ante 2 gives 0, so no blind is recorded as posted.
            var stack = Math.Max(0.0, InitialStacksize - ante);

            // The ante posted can never exceed the starting stack. Example: stack 1.5, ante 2
            // posts 1.5, leaving 0.5 unpaid.
            PostedAnteAmount = Math.Min(ante, InitialStacksize);
            //Bet amount was bigger than player stack - he goes alin
            if (ante - PostedAnteAmount > 0.01)
            {
                AllinStreet = Streets.Preflop;
            }

            // Only the first-posted blinds are filled here. Out-of-queue blinds and the straddle
            // never set a posted amount in this method.
            if (PostedBigBlindFirst)
            {
                // The big blind is capped by the stack left after the ante, not by the initial
                // stack.
                PostedBigBlindAmount = Math.Min(bbAmount, stack);
                //Bet amount was bigger than player stack - he goes alin
                if (bbAmount - PostedBigBlindAmount > 0.01)
                {
                    AllinStreet = Streets.Preflop;
                }
                // A big-blind poster returns before the small-blind check, so only one blind
                // amount is ever filled per call.
                return;
            }

            if (PostedSmallBlindFirst)
            {
                // The small blind is capped the same way as the big blind, by the stack left after
                // the ante.
                PostedSmallBlindAmount = Math.Min(sbAmount, stack);
                //Bet amount was bigger than player stack - he goes alin
                if (sbAmount - PostedSmallBlindAmount > 0.01)
                {
                    AllinStreet = Streets.Preflop;
                }
            }
        }
    }
}
