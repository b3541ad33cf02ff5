/*
 * Builds a poker `Filter` through a fluent chain in which each property or method changes one
 * private filter and returns the same builder. The filter holds hand options, per-street action
 * rows of actions, per-action parameters and a name. Three cursor fields decide where each call
 * lands: the current street, the current row and the last added action. Because of this, the order
 * of calls matters: open a street or row, add an action, then set that action's parameters. When
 * auto-naming is on, many steps also rewrite the filter name through `PackageNameHelper`. `Build`
 * requires a name, sorts its parameters and registers or saves the filter, while `Compile` only
 * returns it.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Packages;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Most properties here change state when read. Evaluating one twice, or in a debugger watch,
    /// adds another action, row or parameter to the filter.
    /// </summary>
    public class StatBuilder
    {
        /// <summary>
        /// The single filter being built. Every chained call mutates this instance, and `Build` and
        /// `Compile` return it.
        /// </summary>
        private Filter _filter;
        /// <summary>
        /// Target street for `Or`, `AddAction`, `PlayersCount` and `Pot`. It stays
        /// `default(Streets)` until `Street` sets it, or until `Clone` restores it from the clone's
        /// last action street.
        /// </summary>
        private Streets _streetRowsToAdd;
        /// <summary>
        /// Row that `AddAction` appends to when `_eachRow` is false. It is null until `Street`,
        /// `Or` or the first `AddAction` creates a row.
        /// </summary>
        private ActionRow _actionRow;
        /// <summary>
        /// Most recently added action. `With`, `Remove`, `From` and `Id` all act on it, and `With`,
        /// `From` and `Id` throw while it is null.
        /// </summary>
        private ActionInFilter _action;
        private ActionParameters _actionsParameters;
        private bool _unusedFlag;
        /// <summary>
        /// Gate for every automatic rename. `Clone(Filter)` turns it on, `Create` leaves it off,
        /// and `To`, `Change` and the `Enable`/`DisableAutoNameing` properties set it explicitly.
        /// </summary>
        private bool _autoNamingSwitch;
        /// <summary>
        /// When true, `AddAction` adds the new action to every row of the current street instead of
        /// only `_actionRow`. `EachRow` sets it and `Street` clears it, but `Or` leaves it set.
        /// </summary>
        private bool _eachRow;

        /// <summary>
        /// A builder of a new, empty filter.
        /// </summary>
        public StatBuilder()
        {
            // The cursors start null or default and auto-naming starts off, so the first action
            // lands on a row created for `default(Streets)` unless `Street` is called first.
            _filter = new Filter();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StatBuilder Create(string name = null)
        {
            // Auto-naming stays off here, so only `Name`, `Suffix`, `Parameter`, `To` or
            // `ChangeName` change the name. If the name is still null, `Build` throws.
            return new StatBuilder().Name(name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StatBuilder Clone(Filter filter)
        {
            // Keeps the source name and turns auto-naming on, so later steps such as `Street`,
            // player actions, `IP` or `From` rewrite the name.
            return Clone(filter, filter.Name, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StatBuilder Clone(Filter filter, string name, bool autoNaming = false)
        {
            // A null name falls back to the source filter's name. The factory's `CloneObject`
            // supplies the filter that this builder will edit.
            var clone = Workflow.Get<Factory<Filter>>().CloneObject(name ?? filter.Name, filter);
            // The cursors are restored from the clone so the chain continues where the clone's
            // definition ended. The street is the last action street, or the default when there is
            // none. The row is the last row in `GetAllActionRows` and the action is the last in
            // `GetAllActions`, either of which may be null.
            var statBuilder = new StatBuilder
            {
                _filter = clone,
                _streetRowsToAdd = clone.GetLastActionsStreet() ?? default(Streets),
                _actionRow = clone.GetAllActionRows.LastOrDefault(),
                _action = clone.GetAllActions().LastOrDefault(),
                _autoNamingSwitch = autoNaming
            };
            return statBuilder;
        }

        /// <summary>
        /// Reading this makes the following actions fan out to every existing row of the current
        /// street, until the next `Street` call resets the flag.
        /// </summary>
        public StatBuilder EachRow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _eachRow = true;
                return this;
            }
        }

        /// <summary>
        /// Straddle
        /// </summary>
        public StatBuilder Straddle
        {
            // Sets a hand-level option with value 1 through `WithHandOption`. It needs no current
            // action.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => WithHandOption(HandOptionParameters.HasStraddle);
        }

        public StatBuilder NoStraddle
        {
            // Sets its own key and does not clear `HasStraddle`, so reading both `Straddle` and
            // `NoStraddle` leaves both options set.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => WithHandOption(HandOptionParameters.HasNoStraddle);
        }

        public StatBuilder HeroOnStraddle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => WithHandOption(HandOptionParameters.HeroOnStraddle);
        }

        public StatBuilder PostedStraddle
        {
            // Unlike the straddle hand options above, this is an action parameter on the last
            // added action, so it throws when no action exists yet.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.PostedStraddle);
        }

        public StatBuilder NotPostedStraddle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.NotPostedStraddle);
        }


        public StatBuilder FlopRaiseBluff
        {
            // `Bluff` runs first and appends " Bluff" to the name even with auto-naming off. The
            // flop card is then set to the union of the five hand values, through the lambda
            // overload of `HandStrength`, which does not auto-name.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Bluff.FlopHand(HandValues.Air |
                                  HandValues.MiddlePair |
                                  HandValues.LowPair |
                                  HandValues.PocketMiddlePair |
                                  HandValues.PocketLowPair);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder FlopHand(HandValues value)
        {
            // Delegates to the lambda overload, which replaces the whole card. For example,
            // `FlopHand(x)` followed by `TurnHand(y)` leaves only the card built for the turn
            // call.
            return HandStrength(hs => hs.FlopHand(value));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder RiverHand(HandValues value)
        {
            return HandStrength(hs => hs.RiverHand(value));
        }

        public StatBuilder BluffFlop
        {
            // Same path as `FlopRaiseBluff`, with `Air` as the only flop value.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Bluff.FlopHand(HandValues.Air);
        }

        public StatBuilder BluffTurn
        {
            // Appends " Bluff" to the name, then sets a turn card of `Air`, `LowPair` or
            // `PocketLowPair`. `BluffRiver` below does the same for the river.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Bluff.TurnHand(HandValues.Air | HandValues.LowPair | HandValues.PocketLowPair);
        }

        public StatBuilder BluffRiver
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Bluff.RiverHand(HandValues.Air | HandValues.LowPair | HandValues.PocketLowPair);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder TurnHand(HandValues value)
        {
            // Same replace-the-card path as `FlopHand`, for the turn.
            return HandStrength(hs => hs.TurnHand(value));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder HandStrength(Func<HandStrengthCardBuilder, HandStrengthCardBuilder> action)
        {
            // Each call starts from a new `HandStrengthCardBuilder` and overwrites
            // `HandStregth.Card`, so nothing from an earlier call carries over.
            _filter.HandStregth.Card = action(new HandStrengthCardBuilder()).Build();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder HandStrength(HandStrengthCard card)
        {
            // Unlike the lambda overload, this one also runs the street auto-rename after storing
            // the card.
            _filter.HandStregth.Card = card;
            return AutoName(PackageNameHelper.AddStreet(_filter.Name));
        }

        public StatBuilder Flop
        {
            // These three properties are shortcuts for `Street`. Each read opens a new row, so
            // reading `Flop` twice leaves two flop rows.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Street(Streets.Flop);
        }

        public StatBuilder Turn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Street(Streets.Turn);
        }

        public StatBuilder River
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Street(Streets.River);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder Street(Streets street)
        {
            // The rename happens before the row is added, from the name as it stands at this
            // point.
            if (_autoNamingSwitch)
            {
                AutoName(PackageNameHelper.AddStreet(_filter.Name));
            }

            // The new row becomes the current row. Street options are created on demand, so this
            // works on a fresh filter.
            _filter.GetOrCreateStreetOptions(street).ActionRows.Add(_actionRow = new ActionRow());
            // Leaving each-row mode here means `EachRow` affects only the street that was current
            // when it was read.
            _eachRow = false;
            _streetRowsToAdd = street;

            return this;
        }

        public StatBuilder Or
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Starts another row on the current street, and later actions go into it. The row
                // is created before the auto-naming check, so when that check throws, the new
                // empty row has already been added to the filter.
                _actionRow = _filter.GetOrCreateStreetOptions(_streetRowsToAdd).CreateActionRow();
                return ThrowIfAutoNaming("Calling Or");
            }
        }

        public StatBuilder PlayerRaises
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // `AddAction` returns the new action so the player flag can be set on it. The name
                // then gains the action type, but only when auto-naming is on. The four `Player*`
                // properties below follow the same pattern.
                AddAction(ActionTypes.Raise).IsPlayersAction = true;
                return AutoNameAction(ActionTypes.Raise);
            }
        }

        public StatBuilder PlayerCalls
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                AddAction(ActionTypes.Call).IsPlayersAction = true;
                return AutoNameAction(ActionTypes.Call);
            }
        }

        public StatBuilder PlayerFolds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                AddAction(ActionTypes.Fold).IsPlayersAction = true;
                return AutoNameAction(ActionTypes.Fold);
            }
        }
        
        public StatBuilder PlayerBets
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                AddAction(ActionTypes.Bet).IsPlayersAction = true;
                return AutoNameAction(ActionTypes.Bet);
            }
        }

        public StatBuilder PlayerChecks
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                AddAction(ActionTypes.Check).IsPlayersAction = true;
                return AutoNameAction(ActionTypes.Check);
            }
        }

        public StatBuilder VillainRaises
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Villain actions are flagged as such and never touch the name, unlike the
                // `Player*` properties. The same applies to the four below.
                AddAction(ActionTypes.Raise).IsVillainsAction = true;
                return this;
            }
        }

        public StatBuilder VillainCalls
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                AddAction(ActionTypes.Call).IsVillainsAction = true;
                return this;
            }
        }

        public StatBuilder VillainFolds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                AddAction(ActionTypes.Fold).IsVillainsAction = true;
                return this;
            }
        }

        public StatBuilder VillainBets
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                AddAction(ActionTypes.Bet).IsVillainsAction = true;
                return this;
            }
        }

        public StatBuilder VillainChecks
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                AddAction(ActionTypes.Check).IsVillainsAction = true;
                return this;
            }
        }



        public StatBuilder VillainLimps
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => VillainCalls.IsFish.BetSize(0.9, 1).FirstPlayersAction.FromNotBB;
        }

        public StatBuilder HU
        {
            // `PlayersCount(2)` becomes a range of 2 to 2, so only heads-up matches. `MultiPot`
            // uses 3 to 10.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return PlayersCount(2); }
        }

        public StatBuilder MultiPot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return PlayersCount(3, 10); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder PlayersCount(int count)
        {
            return PlayersCount(count, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder PlayersCount(int min, int max)
        {
            // Unlike `Pot`, which calls `GetOrCreateStreetOptions`, this uses `GetStreetOptions`
            // for the current street and then creates the street details if missing.
            _filter.GetStreetOptions(_streetRowsToAdd).GetOrCreateStreetDetails().InitialPlayersCountRange = new Range(min, max);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder From(Positions pos)
        {
            // Positions belong to an action, so calling this before any `Player*` or `Villain*`
            // step throws.
            if (_action == null)
            {
                throw new InvalidOperationException("Can't set position to undefined action");
            }

            // A null name skips renaming. A player action renames through `SetPositions`, while a
            // villain action uses `SetVsPositions`. `AutoName` still applies only when auto-naming
            // is on.
            if (_filter.Name != null)
            {
                if (_action.IsPlayersAction)
                {
                    AutoName(PackageNameHelper.SetPositions(pos, _filter.Name));
                }
                else
                {
                    AutoName(PackageNameHelper.SetVsPositions(pos, _filter.Name));
                }
            }

            // The position is set whatever happened with the name, and it replaces any earlier
            // value on this action.
            _action.Positions = pos;

            return this;
        }

        /// <summary>
        /// Flag sets built from `Positions`. `FromUtgBtn` covers every seat from UTG to BTN without
        /// Straddle or blinds. `FromEP` stops before CO. `FromNotBB` adds Straddle and SB, leaving
        /// out only BB.
        /// </summary>
        public StatBuilder FromUtgBtn => From(Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN);
        public StatBuilder FromMP2 => From(Positions.MP2);
        public StatBuilder FromMP1 => From(Positions.MP1);
        public StatBuilder FromBTN => From(Positions.BTN);
        public StatBuilder FromBtnCo => From(Positions.CO | Positions.BTN);
        public StatBuilder FromSB => From(Positions.SB);
        public StatBuilder FromBB => From(Positions.BB);
        public StatBuilder FromCO => From(Positions.CO);
        public StatBuilder FromBlinds => From(Positions.SB | Positions.BB);
        public StatBuilder FromUtgCo => From(Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO);
        public StatBuilder FromEP => From(Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2);
        public StatBuilder FromNotBB => From(Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB);

        public StatBuilder FirstNonFoldAction
        {
            // The four properties from here set a boolean-style parameter to 1 on the last added
            // action.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.IsFirstNonFoldActionOnStreet);
        }

        public StatBuilder LastNonFoldAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.IsLastNonFoldActionOnStreet);
        }

        public StatBuilder FirstPlayersAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.IsFirstPlayersActionOnStreet);
        }

        public StatBuilder LastPlayersAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.IsLastPlayersActionOnStreet);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder Stack(double left, double right)
        {
            // Sets both stack-size bounds in big blinds on the current action. For example,
            // `Stack(25, 75)` in the template chains below stores 25 as the left bound and 75 as
            // the right.
            return With(ActionParameters.StacksizeInBBLeft, left).With(ActionParameters.StacksizeInBBRight, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder StackMin(double left)
        {
            // Sets only the left bound and leaves any right bound already set on the action in
            // place.
            return With(ActionParameters.StacksizeInBBLeft, left);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder EffStacksize(double left, double right)
        {
            // Same two-bound pattern for effective stack in big blinds.
            return With(ActionParameters.EffStacksizeInBBLeft, left).With(ActionParameters.EffStacksizeInBBRight, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder EffStacksizeMin(double left)
        {
            return With(ActionParameters.EffStacksizeInBBLeft, left);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder EffStackAmongVpipMin(double value)
        {
            // Writes the left bound of the effective stack counted among players who put money in
            // voluntarily. The template chains below use a minimum of 75.
            return With(ActionParameters.EffStacksizeAmongVpipedInBBLeft, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder EffStackUpTo(double value)
        {
            // Writes the same right-bound parameter that `EffStacksize` uses.
            return With(ActionParameters.EffStacksizeInBBRight, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder EffStackGreater(double value)
        {
            // Writes the same left-bound parameter as `EffStacksizeMin`, so the two calls are
            // interchangeable.
            return With(ActionParameters.EffStacksizeInBBLeft, value);
        }

        public StatBuilder IsHero
        {

            // Sets the hero-by-nickname flag on the last added action.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.IsHeroByNickname);
        }

        public StatBuilder IsFish
        {
            // Removes the reg flag after setting the fish flag, so the action never carries both.
            // `With` has already thrown if there was no action, so `Remove` is safe to reach.
            // `IsReg` mirrors this.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.IsFish).Remove(ActionParameters.IsReg);
        }

        public StatBuilder IsReg
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.IsReg).Remove(ActionParameters.IsFish);
        }

        public StatBuilder FirstRaiseOnStreet
        {
            // Marks the last action as the first raise of its street.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.IsFirstRaiseOnStreet);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder BetSize(double left, double right)
        {
            // Bet amount bounds in big blinds. For example, `VillainLimps` passes 0.9 and 1.
            return With(ActionParameters.AmountInBBLeft, left).With(ActionParameters.AmountInBBRight, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder BetToPot(double left, double right)
        {
            // Bet-to-pot ratio bounds. `BetToPotMin` below sets only the left one.
            return With(ActionParameters.AmountToPotLeft, left).With(ActionParameters.AmountToPotRight, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder BetToPotMin(double left)
        {
            return With(ActionParameters.AmountToPotLeft, left);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder BetToEffStack(double left, double right)
        {
            // Bet size relative to effective stack. The `Min` and `Max` variants set one bound
            // each.
            return With(ActionParameters.BetSizeToEffStackLeft, left).With(ActionParameters.BetSizeToEffStackRight, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder BetToEffStackMin(double left)
        {
            return With(ActionParameters.BetSizeToEffStackLeft, left);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder BetToEffStackMax(double right)
        {
            return With(ActionParameters.BetSizeToEffStackRight, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder BetToPrevSize(double left, double right)
        {
            // Bounds on the bet relative to the previous action's amount.
            return With(ActionParameters.AmountToPrevActionLeft, left).With(ActionParameters.AmountToPrevActionRight, right);
        }

        public StatBuilder IsNotLimp
        {
            // Adds the not-limp flag to the last action.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.IsNotLimp);
        }

        public StatBuilder IsNotAllin
        {
            // Stores the `ExcludeAllin` parameter, which is differently named from the property.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.ExcludeAllin);
        }

        public StatBuilder IP
        {
            // Sets the position parameter on the action, then appends "IP" to the name only when
            // auto-naming is on. `OOP` does the same with "OOP".
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.IsInPositionToEveryone).AutoName(PackageNameHelper.AddParameter(_filter.Name, "IP"));
        }

        public StatBuilder OOP
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.IsOutOfPositionToEveryone).AutoName(PackageNameHelper.AddParameter(_filter.Name, "OOP"));
        }

        public StatBuilder IPPostflop
        {
            // Unlike `IP` and `OOP`, the postflop variants never change the name.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.IsInPositionPostflopToAllVpiped);
        }

        public StatBuilder OOPPostflop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => With(ActionParameters.IsOutOfPositionPostflopToAllVpiped);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionInFilter AddAction(ActionTypes type)
        {
            // The new action becomes the cursor before it is stored, so later `With` or `From`
            // calls reach it.
            _action = new ActionInFilter { Type = type };
            if (_eachRow)
            {
                // The same instance is added to every row of the current street. A later `With`
                // therefore changes it in all those rows at once. When the street has no rows, the
                // action is stored nowhere but still becomes `_action`.
                _filter.GetOrCreateStreetOptions(_streetRowsToAdd).ActionRows.ForEach(a => a.Actions.Add(_action));
            }
            else
            {
                if (_actionRow == null)
                {
                    // Without a current row, one is created on the current street. On a fresh
                    // builder that is `default(Streets)`.
                    _actionRow = _filter.GetOrCreateStreetOptions(_streetRowsToAdd).CreateActionRow();
                }

                _actionRow.Actions.Add(_action);
            }

            return _action;
        }

        /// <summary>
        /// Player position is set first, so the villain step's rename sees it through
        /// `PlayersPositions`. `BlindsVsBTN` follows the same order.
        /// </summary>
        public StatBuilder BBvsSB => PlayerOnBB.VillainOnSB;

        public StatBuilder BlindsVsBTN => PlayerOnBlinds.VillainOnBTN;

        /// <summary>
        /// Each `VillainOn*` property sets the last villain action of every preflop row, whatever
        /// the current street is.
        /// </summary>
        public StatBuilder VillainOnEP => LastVillainPosition(Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2);

        public StatBuilder VillainOnSB => LastVillainPosition(Positions.SB);

        public StatBuilder VillainOnMP2 => LastVillainPosition(Positions.MP2);

        public StatBuilder VillainOnMP1 => LastVillainPosition(Positions.MP1);

        public StatBuilder VillainOnBB => LastVillainPosition(Positions.BB);

        public StatBuilder VillainOnCO => LastVillainPosition(Positions.CO);

        public StatBuilder VillainOnBTN => LastVillainPosition(Positions.BTN);

        public StatBuilder VillainOnBtnCo => LastVillainPosition(Positions.CO | Positions.BTN);

        public StatBuilder VillainOnBlinds => LastVillainPosition(Positions.SB | Positions.BB);

        /// <summary>
        /// Each `PlayerOn*` property stores a hand-level position rather than a position on an
        /// action.
        /// </summary>
        public StatBuilder PlayerOnMP1 => PlayerPosition(Positions.MP1);

        public StatBuilder PlayerOnMP2 => PlayerPosition(Positions.MP2);

        public StatBuilder PlayerOnCO => PlayerPosition(Positions.CO);

        public StatBuilder PlayerOnEP => PlayerPosition(Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2);

        public StatBuilder PlayerOnBTN => PlayerPosition(Positions.BTN);

        public StatBuilder PlayerOnSB => PlayerPosition(Positions.SB);

        public StatBuilder PlayerOnBB => PlayerPosition(Positions.BB);

        public StatBuilder PlayerOnBlinds => PlayerPosition(Positions.SB | Positions.BB);

        public StatBuilder PlayerNotOnBB => PlayerPosition(Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder PlayerPosition(Positions pos)
        {
            // The `Positions` flags are cast to double, the only value type `HandOptions` takes
            // here.
            _filter.HandOptions.AddOrSet(HandOptionParameters.PlayersPosition, (double)pos);
            // Every player action is widened to all seats, so a position set earlier with `From`
            // on a player action is overwritten.
            _filter.GetAllPlayerActions().ForEach(x => x.Positions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB);

            if (_autoNamingSwitch)
            {
                // The rename combines the new player seat with the villain positions already on
                // the filter.
                AutoName(PackageNameHelper.SetPositionsVsPositions(pos, _filter.VillainsPositions(), _filter.Name));
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder WithHandOption(HandOptionParameters par, double value = 1)
        {
            // The default value 1 lets flag options be set without a number.
            _filter.HandOptions.AddOrSet(par, value);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder FirstVillainPosition(Positions pos)
        {
            // Works on preflop only and uses `GetStreetOptions`, while `LastVillainPosition` uses
            // `GetOrCreateStreetOptions`. Rows with no villain action are skipped.
            _filter.GetStreetOptions(Streets.Preflop).ActionRows.ForEach((row) =>
            {
                var action = row.Actions.FirstOrDefault(x => x.IsVillainsAction);
                if (action == null)
                {
                    return;
                }

                action.Positions = pos;
            });
            if (_autoNamingSwitch)
            {
                AutoName(PackageNameHelper.SetPositionsVsPositions(_filter.PlayersPositions(), pos, _filter.Name));
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder LastVillainPosition(Positions pos)
        {
            _filter.GetOrCreateStreetOptions(Streets.Preflop).ActionRows.ForEach((row) =>
            {
                // In a row with a villain raise and a later villain call, the call gets the
                // position.
                var action = row.Actions.LastOrDefault(x => x.IsVillainsAction);
                if (action == null)
                {
                    return;
                }

                action.Positions = pos;
            });
            if (_autoNamingSwitch)
            {
                AutoName(PackageNameHelper.SetPositionsVsPositions(_filter.PlayersPositions(), pos, _filter.Name));
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder ThrowIfAutoNaming(string reason = null)
        {
            // Used by `Or`, where the name helpers give no name for alternative rows.
            if (_autoNamingSwitch)
            {
                throw new InvalidOperationException("Autonaming can't be enabled. reason=" + reason);
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder AutoNameAction(ActionTypes type)
        {
            // Builds the name with the action type appended. `AutoName` decides whether to keep
            // it.
            return AutoName(PackageNameHelper.AddAction(_filter.Name, type));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder AutoName(string name)
        {
            // This is the only gate for automatic renames. Callers still compute the proposed name
            // even when it is then dropped.
            if (_autoNamingSwitch)
            {
                _filter.Name = name;
            }

            return this;
        }

        public StatBuilder Bluff
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Suffix("Bluff");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder Suffix(string suffix)
        {
            // A leading space is added before the suffix. For example, `Suffix("Bluff")` passes "
            // Bluff" to `AddSuffix`.
            return Name(PackageNameHelper.AddSuffix(_filter.Name, " " + suffix));
        }

        public StatBuilder DisableAutoNameing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Affects only steps after this read. Renames already applied stay in the name.
                _autoNamingSwitch = false;
                return this;
            }
        }

        public StatBuilder EnableAutoNameing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _autoNamingSwitch = true;
                return this;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder Parameter(string par)
        {
            // An unconditional rename, like `Suffix`. `BetSizingParameter` below builds on it.
            return Name(PackageNameHelper.AddParameter(_filter.Name, par));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder Name(string name)
        {
            _filter.Name = name;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder To(string name, bool enableAutoNaming = false)
        {
            // The default false means `To("x")` also turns auto-naming off.
            _autoNamingSwitch = enableAutoNaming;
            _filter.Name = name;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder ChangeName(Func<string, string> func)
        {
            // A null name reaches `func` as null.
            _filter.Name = func(_filter.Name);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder Change(Action<Filter> action)
        {
            // Auto-naming stays off for the rest of the chain and is not restored after the action
            // runs.
            _autoNamingSwitch = false;
            action(_filter);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder Id(int id)
        {
            // An id needs a target action, so this throws before any action is added.
            if (_action == null)
            {
                throw new InvalidOperationException("Can't set playerId to undefined action");
            }

            // The template chains below give the villain's raise and the villain's call the same
            // id 1.
            _action.PlayerId = id;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder WithHandOptions(HandOptionParameters par, double value)
        {
            // Same effect as `WithHandOption`, but the value must be given.
            _filter.HandOptions.AddOrSet(par, value);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder With(ActionParameters par, double value = 1)
        {
            // Guarded like `From` and `Id`. The default value 1 sets flags, while range setters
            // pass their numbers.
            if (_action == null)
            {
                throw new InvalidOperationException("Can't set parameter to undefined action");
            }

            _action.SetPar(par, value);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder Remove(ActionParameters par)
        {
            // This has no null check of its own. `IsFish` and `IsReg` reach it only after `With`
            // has checked `_action`.
            _action.RemovePar(par);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder PotMin(double left)
        {
            // Positive infinity as the upper bound makes the pot range open-ended.
            return Pot(left, Double.PositiveInfinity);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder Pot(double left, double right)
        {
            // Creates street options and details on demand, then sets the initial pot range for
            // the current street.
            _filter.GetOrCreateStreetOptions(_streetRowsToAdd).GetOrCreateStreetDetails().InitialPotRange = new Range(left, right);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder BetSizing(double left, double right, Func<Filter, System.Collections.Generic.IEnumerable<ActionInFilter>> getActions)
        {
            // The caller chooses which actions get the sizing, for example all player actions of
            // the filter.
            foreach (var action in getActions(_filter))
            {
                action.SetBetSizing(left, right);
            }

            // Then appends the range to the name unconditionally. For example, (2, 3) adds
            // "2-3bb". The doubles are formatted with the current culture, so 2.5 may appear as
            // "2,5".
            return BetSizingParameter(left, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder BetSizingParameter(double left, double right)
        {
            return Parameter($"{left}-{right}bb");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder Raised1stTo3Bet()
        {
            string did3BetName = "Did 3Bet & Faced Call";
            // A stored filter with this name is reused. Otherwise a template is built with two
            // rows: a villain first raise, a player raise and a villain call. The first row
            // requires an effective stack among voluntary players of at least 75. The second
            // instead puts 25 to 75 on the player's raise. `Build` then applies its naming and id
            // steps to the template.
            var did3Bet = Workflow.Get<Repository<Filter>>().GetByName(did3BetName) ??
                Filter.Create(did3BetName)
                    .VillainRaises.Id(1).FirstRaiseOnStreet.PlayerRaises.VillainCalls.EffStackAmongVpipMin(75).Id(1).LastNonFoldAction.Or
                    .VillainRaises.Id(1).FirstRaiseOnStreet.PlayerRaises.Stack(25, 75).VillainCalls.Id(1).LastNonFoldAction
                    .Build();

            // The current filter must already have preflop options, since the replacement below
            // also reads them with `GetStreetOptions`.
            var did3BetActionRows = did3Bet.GetStreetOptions(Streets.Preflop).ActionRows;
            // The rename runs first, then `Change` replaces the preflop rows with `CloneByProto`
            // of the template's rows and turns auto-naming off for later steps.
            return
                ChangeName(x => x.Replace("Raised 1st", "Did 3Bet"))
                    .Change(f => f.GetStreetOptions(Streets.Preflop).ActionRows = did3BetActionRows.CloneByProto());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder CallRaiseToCall3Bet()
        {
            string calledRaise3BetName = "Called 3Bet";
            // Same reuse-or-build pattern. In this template the player raises first and calls the
            // villain's 3-bet, with the same 75 or 25-to-75 stack split across two rows.
            var call3Bet = Workflow.Get<Repository<Filter>>().GetByName(calledRaise3BetName) ??
                      Filter.Create(calledRaise3BetName)
                          .PlayerRaises.FirstRaiseOnStreet.VillainRaises.PlayerCalls.EffStackAmongVpipMin(75).LastNonFoldAction.Or
                          .PlayerRaises.Stack(25, 75).FirstRaiseOnStreet.VillainRaises.PlayerCalls.LastNonFoldAction
                          .Build();

            var call3BetActionRows = call3Bet.GetStreetOptions(Streets.Preflop).ActionRows;
            return
                ChangeName(x => x.Replace("Called Raise", "Called 3Bet"))
                    .Change(f => f.GetStreetOptions(Streets.Preflop).ActionRows = call3BetActionRows.CloneByProto());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatBuilder Call3BetToCallRaise()
        {
            string callRaiseName = "Called Raise";
            // Unlike the two methods above, this never looks in the repository. It builds and runs
            // `Build` on its template on every call.
            var callRaise = Filter.Create(callRaiseName).VillainRaises.FirstRaiseOnStreet.PlayerCalls.EffStackAmongVpipMin(75).LastNonFoldAction.Or
                             .VillainRaises.Stack(25, 75).FirstRaiseOnStreet.PlayerCalls.LastNonFoldAction
                             .Build();

            var call3BetActionRows = callRaise.GetStreetOptions(Streets.Preflop).ActionRows;
            return
                ChangeName(x => x.Replace("Called 3Bet", "Called Raise"))
                    .Change(f => f.GetStreetOptions(Streets.Preflop).ActionRows = call3BetActionRows.CloneByProto());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Filter Compile()
        {
            // Sorts name parameters only with auto-naming on. No id is assigned and nothing is
            // saved.
            if (_filter.Name != null && _autoNamingSwitch)
            {
                _filter.Name = PackageNameHelper.SortParameters(_filter.Name);
            }

            return _filter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Filter Build()
        {
            // A filter must have a name before it can be registered or saved.
            if (_filter.Name == null)
            {
                throw new InvalidOperationException("Filter name is not defined");
            }

            // Sorting runs whatever the auto-naming setting is.
            _filter.Name = PackageNameHelper.SortParameters(_filter.Name);
            // An id of 0 takes the create path: a new id from `IdHelper` and registration through
            // the factory. Any other id goes through `SaveEntity`.
            if (_filter.Id == 0)
            {
                _filter.Id = IdHelper.GenerateUniqueId();
                var filterFactory = Workflow.Get<Factory<Filter>>();
                filterFactory.CreateObject(_filter, null);
            }
            else
            {
                _filter.SaveEntity();
            }

            return _filter;
        }
    }
}
