/*
 * Holds a hand-history filter: per-street action rows, hand strength, hand options, group ids and
 * bet sizing, serialized with protobuf-net. Query methods find the last street, last player action
 * and first or last actions in these rows, and fall back to configuration defaults for groups and
 * bet sizing when the filter's own lists are empty. GetDescriptionView renders the same data as a
 * WPF panel, and GetFiltersToImport lists other filters this one refers to. Subfilter checks need
 * PrepareToSubfilterChecking to be run first on every filter involved, because IsSubfilter and
 * IsHandOptionsOverlap read the cached state it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.DataView.AutoDescriptions;
using ZenreVex.Model.Interfaces;
using ZenreVex.Poker;
using ZenreVex.Properties;
using ProtoBuf;
using static System.String;

namespace ZenreVex.Model
{
	/// <summary>
	/// Filter entity. A new filter (the editor's, a factory's) starts with empty streets, groups,
	/// hand options, hand strength and bet sizing, which the editor's tabs read.
	/// </summary>
	[ProtoContract]
	[Serializable]
	public class Filter : MultiEntity, ICopyable<Filter>, IHasFiltersToImport
	{
		/// <summary>
		/// Holds at most one entry per street, because SetStreetOptions removes any entry for the
		/// same street before adding; GetStreetOptions uses SingleOrDefault, which throws if two
		/// entries share a street. List order is insertion order, not street order.
		/// </summary>
		[ProtoMember(1)]
		public List<StreetFilterOptions> Streets = new List<StreetFilterOptions>();

		/// <summary>
		/// Explicit group ids; when empty, GetPostflopGroupsIdsHoldem and GetPostflopGroupsIdsOmaha
		/// fall back to config defaults for the last action street. The protobuf member numbers on
		/// these fields identify them in stored data, so they must stay stable.
		/// </summary>
		[ProtoMember(2)]
		public List<int> GroupsIds = new List<int>();

		[ProtoMember(3)]
		public HandStrengthFilter HandStregth = new HandStrengthFilter();
		
		[ProtoMember(4)]
		public Dictionary<HandOptionParameters, double> HandOptions = new Dictionary<HandOptionParameters, double>();
		
		/// <summary>
		/// Explicit board group ids; when empty, GetBoardGroupIds picks the config flop, turn or
		/// river groups by the last action street.
		/// </summary>
		[ProtoMember(5)]
		public List<int> BoardGroupsIds = new List<int>();
		
		/// <summary>
		/// IsRequired makes protobuf-net write the value even when it is false.
		/// </summary>
		[ProtoMember(6, IsRequired = true)]
		public bool BuildSecondDiagram;

		/// <summary>
		/// An empty BetSizingOptions list means GetBetSizingOptions uses config defaults instead.
		/// </summary>
		[ProtoMember(7)]
		public ConfigBetSizing BetSizing = new ConfigBetSizing { BetSizingOptions = new List<BetSizingOption>() };

		/// <summary>
		/// When true, the description prefixes every non-preflop street with the localized OR word.
		/// Alternative compares it, but IsSubfilter does not read it.
		/// </summary>
		[ProtoMember(8)]
		public bool IsStreetsOR;

		/// <summary>
		/// When set on a locked filter, GetDescriptionView shows only the name line.
		/// </summary>
		[ProtoMember(9)]
		public bool IsAutoDescriptionHidden;

		[ProtoMember(10, IsRequired = true)]
		public bool IsUpdatedIn3_2_1_177;

		/// <summary>
		/// Resolved lazily from Workflow the first time ShortId is read after the repository is
		/// initialized.
		/// </summary>
		private FilterIdRepository _filterIdRepository;
		/// <summary>
		/// Zero means not yet resolved, so a zero from GetShort makes every later read ask the
		/// repository again.
		/// </summary>
		private ushort _shortId;

		public ushort ShortId
		{
			get
			{
				// A cached non-zero id short-circuits the repository lookup.
				if (_shortId != 0)
				{
					return _shortId;
				}

				if (_filterIdRepository == null && Workflow.IsInitialized<FilterIdRepository>())
				{
					_filterIdRepository = Workflow.Get<FilterIdRepository>();
				}

				// Before FilterIdRepository is initialized the getter returns 0 without caching
				// anything, so a later call retries.
				if (_filterIdRepository == null)
				{
					return _shortId;
				}

				_shortId = _filterIdRepository.GetShort(Id);
				return _shortId;
			}
		}

		/// <summary>
		/// Set only by PrepareToSubfilterChecking; it keeps its default of false until then, which
		/// makes IsSubfilter reject this filter as the outer one.
		/// </summary>
		private bool _isHandStrengthDefault;
		/// <summary>
		/// Built by PrepareToSubfilterChecking from HandOptions; IsHandOptionsOverlap reads it on
		/// both filters and cannot use it before that call.
		/// </summary>
		private HandOptionsParametersOverlayHelper _handOptionsParametersOverlayHelper;

		/// <summary>
		/// Equivalence check: hand strength, street count, each street matched by its street value,
		/// the OR flag and the hand options must all agree. Group ids, board groups and bet sizing
		/// are not compared.
		/// </summary>
		public bool Alternative(Filter other)
		{
			if (!HandStregth.Alternative(other.HandStregth))
			{
				return false;
			}

			if (Streets.Count != other.Streets.Count)
			{
				return false;
			}

			foreach (StreetFilterOptions streetData in Streets)
			{
				// Streets are matched by street value rather than position, so two lists holding
				// the same streets in a different order still compare equal.
				StreetFilterOptions otherStreet = other.GetStreetOptions(streetData.Street);
				if (otherStreet == null || !otherStreet.Alternative(streetData))
				{
					return false;
				}
			}

			if (IsStreetsOR != other.IsStreetsOR || !HandOptions.ContainsEqualItems(other.HandOptions))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Takes the first action of the first row of the first street in list order, not street
		/// order; null when there are no actions.
		/// </summary>
		public ActionInFilter FirstAction => Streets.SelectMany(x => x.ActionRows).SelectMany(x => x.Actions).FirstOrDefault();

		public List<StreetFilterOptions> StreetsSorted()
		{
			return Streets.SortBy(x => x.Street);
		}

		#region Static methods
		public static StatBuilder Create(string name = null)
		{
			return new StatBuilder().Name(name);
		}

		/// <summary>
		/// FindOrThrow throws when the repository has no filter for the given key.
		/// </summary>
		public static StatBuilder Clone(string filterToClone)
		{
			return StatBuilder.Clone(Workflow.GetOrThrow<Repository<Filter>>().FindOrThrow(filterToClone));
		}

		public static StatBuilder Clone(StatBuilder filter, string name = null)
		{
			// The third argument is true only when no name is given.
			return StatBuilder.Clone(filter.Build(), name, name == null);
		}

		public static StatBuilder Clone(Filter filter, string name = null)
		{
			return StatBuilder.Clone(filter, name, name == null);
		}
		#endregion

		#region Analisys
		/// <summary>
		/// True only when the latest street that has any action is preflop; a filter with no
		/// actions returns false.
		/// </summary>
		public bool IsPreflopFilter()
		{
			Streets? street = GetLastActionsStreet();

			return street.HasValue && street == Poker.Streets.Preflop;
		}

		public bool IsVsHeroFilter()
		{
			// Looks at every action on every street; one action with either hero parameter key is
			// enough.
			return GetAllActions().Any(x => x.Pars.ContainsKey(ActionParameters.IsHeroByNickname) || x.Pars.ContainsKey(ActionParameters.IsHeroLeftInHand));
		}

		/// <summary>
		/// An undetermined last action (null) counts as not a fold.
		/// </summary>
		public bool IsFoldFilter()
		{
			bool? isFold = IsLastPlayersActionFold();

			return isFold.HasValue && isFold.Value;
		}

		public bool? IsLastPlayersActionRaise()
		{
			return IsLastPlayerAction(ActionTypes.Raise);
		}

		public bool? IsLastPlayersActionCall()
		{
			return IsLastPlayerAction(ActionTypes.Call);
		}

		public bool? IsLastPlayersActionFold()
		{
			return IsLastPlayerAction(ActionTypes.Fold);
		}

		/// <summary>
		/// Returns null when GetLastPlayersAction cannot name a single action type, so callers can
		/// tell "no" apart from "unknown".
		/// </summary>
		public bool? IsLastPlayerAction(ActionTypes action)
		{
			ActionTypes? lastPlayersAction = GetLastPlayersAction();

			return lastPlayersAction.HasValue ? (bool?)(lastPlayersAction.Value == action) : null;
		}

		public bool ContainsOnlyPreflopCallActions()
		{
			// No preflop entry returns false, but a preflop entry with no actions returns true,
			// because All over an empty sequence is true.
			List<ActionRow> preflopData = GetStreetOptions(Poker.Streets.Preflop)?.ActionRows;
			if (preflopData == null)
			{
				return false;
			}

			return preflopData.SelectMany(x => x.Actions).All(x => x.Type == ActionTypes.Call);
		}

		public StreetFilterOptions GetLastActionsStreetData()
		{
			Streets? street = GetLastActionsStreet();

			if (!street.HasValue)
			{
				return null;
			}

			return GetStreetOptions(street.Value);
		}

		/// <summary>
		/// Picks the highest street by enum order among those that have an action. Example: preflop
		/// and turn have actions, flop is empty, so the result is Turn.
		/// </summary>
		public Streets? GetLastActionsStreet()
		{
			if (!Streets.Contains(s => s.HasAction()))
			{
				return null;
			}

			return Streets.Where(s => s.HasAction()).Max(s => s.Street);
		}

		public Streets? GetLastHandStrengthStreet()
		{
			return HandStregth.Card.LastStreet();
		}

		/// <summary>
		/// Takes the later of the last action street and the last hand-strength street, using
		/// whichever one exists. Example: actions end on Flop and hand strength on Turn, so the
		/// result is Turn; on a tie the action street is returned.
		/// </summary>
		public Streets? GetLastStreet()
		{
			Streets? actionStreet = GetLastActionsStreet();
			Streets? hsStreet = GetLastHandStrengthStreet();

			if (!hsStreet.HasValue && !actionStreet.HasValue)
			{
				return null;
			}

			if (hsStreet.HasValue && !actionStreet.HasValue)
			{
				return hsStreet.Value;
			}

			if (!hsStreet.HasValue)
			{
				return actionStreet.Value;
			}

			return actionStreet >= hsStreet ? actionStreet.Value : hsStreet.Value;
		}

		public StreetFilterOptions GetStreetOptions(Streets street)
		{
			return Streets.SingleOrDefault(x => x.Street == street);
		}

		public StreetFilterOptions GetPreflopData()
		{
			return Streets.SingleOrDefault(x => x.Street == Poker.Streets.Preflop);
		}

		/// <summary>
		/// Adds a new empty street entry when it is missing, so the result is never null and the
		/// filter is changed as a side effect.
		/// </summary>
		public StreetFilterOptions GetOrCreateStreetOptions(Streets street)
		{
			StreetFilterOptions streetOptions = GetStreetOptions(street);

			if (streetOptions == null)
			{
				SetStreetOptions(streetOptions = new StreetFilterOptions(street));
			}

			return streetOptions;
		}

		public StreetFilterOptions SetStreetOptions(StreetFilterOptions streetOptions)
		{
			// Removing first keeps the one-entry-per-street rule that GetStreetOptions relies on.
			Streets.Remove(x => x.Street == streetOptions.Street);
			Streets.Add(streetOptions);

			return streetOptions;
		}

		public IEnumerable<ActionInFilter> GetAllActions()
		{
			// Flattens rows into actions in street list order, then row order, then action order.
			return Streets.Select(x => x.ActionRows).SelectMany(streetActions => streetActions.SelectMany(x => x.Actions));
		}

		public IEnumerable<ActionRow> GetAllActionRows => Streets.SelectMany(x => x.ActionRows);

		public IEnumerable<ActionInFilter> GetAllPlayerActions()
		{
			return GetAllActions().Where(x => x.IsPlayersAction);
		}

		/// <summary>
		/// Same flattening limited to one street; an absent street gives an empty sequence.
		/// </summary>
		public IEnumerable<ActionInFilter> GetAllActions(Streets street)
		{
			return Streets.Where(x => x.Street == street)
				.Select(x => x.ActionRows)
				.SelectMany(streetActions => streetActions.Select(x => x.Actions).SelectMany(actions => actions));
		}

		public IEnumerable<ActionInFilter> GetAllPlayerActions(Streets street)
		{
			return GetAllActions(street).Where(x => x.IsPlayersAction);
		}

		public IEnumerable<ActionInFilter> GetAllPostflopActions()
		{
			// Everything except preflop, in street list order.
			return Streets.Where(x => x.Street != Poker.Streets.Preflop)
				.Select(x => x.ActionRows)
				.SelectMany(streetActions => streetActions.Select(x => x.Actions).SelectMany(actions => actions));
		}
		#endregion

		#region Add / Edit / Set
		/// <summary>
		/// Waring! doesn't copy the content (lists won't become new)
		/// </summary>
		public void CopyFrom(Filter filter)
		{
			// Lists and objects are shared with the source, so later edits to either filter show
			// in both. Flags such as IsStreetsOR and BuildSecondDiagram are not copied.
			this.Streets = filter.Streets;
			this.GroupsIds = filter.GroupsIds;
			this.BoardGroupsIds = filter.BoardGroupsIds;
			this.HandStregth = filter.HandStregth;
			this.HandOptions = filter.HandOptions;
			this.Description = filter.Description;
			this.Name = filter.Name;
			this.BetSizing = filter.BetSizing;
		}

		public string GetHandOptionsDescription()
		{
			return null;
		}

		#region Players actions
		/// <summary>
		/// Uses only the latest street with actions. Each row there contributes the type of its
		/// last player action, and the result is a type only when every row has one and all rows
		/// agree. Example: rows ending Raise and Raise give Raise; rows ending Raise and Call give
		/// null.
		/// </summary>
		public ActionTypes? GetLastPlayersAction()
		{
			ActionTypes? lastActionTypeValue = null;

			Streets? streetsForAction = GetLastActionsStreet();

			if (streetsForAction.HasValue)
			{
				foreach (List<ActionInFilter> actionRow in GetStreetOptions(streetsForAction.Value).ActionRows.Select(x => x.Actions))
				{
					ActionInFilter lastPlayerAction = actionRow.LastOrDefault(action => { return action.IsPlayersAction; });
					// A row with no player action makes the whole result unknown, so the loop
					// stops at once.
					if (lastPlayerAction == null)
					{
						lastActionTypeValue = null;
						break;
					}

					// Rows whose last player actions differ also make the result unknown.
					if (lastActionTypeValue.HasValue && lastActionTypeValue.Value != lastPlayerAction.Type)
					{
						lastActionTypeValue = null;
						break;
					}

					lastActionTypeValue = lastPlayerAction.Type;
				}
			}
			return lastActionTypeValue;
		}

		#endregion
		#region HandOptions
		public bool IsHandOptionsDefault()
		{
			// An empty map counts as default; so does a map holding only the two hidden keys,
			// which GetDescriptionView also leaves out of the description.
			if (this.HandOptions.Count == 0)
			{
				return true;
			}

			return this.HandOptions.Keys.All(x => x == HandOptionParameters.BBHiddenRight || x == HandOptionParameters.BuyInHiddenRight);
		}
		#endregion

		public List<int> GetPostflopGroupsIdsHoldem()
		{
			// A non-empty explicit list is returned as the field's own list, not a copy, so a
			// caller that changes it changes the filter.
			if (GroupsIds?.Count > 0)
			{
				return GroupsIds;
			}

			Streets? analysisStreet = GetLastActionsStreet();

			// Config defaults apply only when the last action street is postflop; preflop or no
			// actions give a new empty list.
			if (analysisStreet.HasValue && analysisStreet.Value != Poker.Streets.Preflop)
			{
				return ConfigPostflopDiagram.I.GetPostflopGroupsHoldem(analysisStreet.Value);
			}

			return new List<int>();
		}

		public List<int> GetPostflopGroupsIdsOmaha()
		{
			if (GroupsIds?.Count > 0)
			{
				return GroupsIds;
			}

			Streets? analysisStreet = GetLastActionsStreet();

			if (analysisStreet.HasValue && analysisStreet.Value != Poker.Streets.Preflop)
			{
				return ConfigPostflopDiagram.I.GetPostflopGroupsOmaha(analysisStreet.Value);
			}

			return new List<int>();
		}

		public List<BetSizingOption> GetBetSizingOptions()
		{
			// Explicit options win and are returned as the filter's own list.
			if (this.BetSizing.BetSizingOptions.Count > 0)
			{
				return this.BetSizing.BetSizingOptions;
			}

			ActionTypes? action = GetLastPlayersAction();

			// GetLastPlayersAction returns a value only when GetLastActionsStreet had one, so the
			// Value below is present here.
			if (action.HasValue)
			{
				Streets? analysisStreet = GetLastActionsStreet();

				return ConfigBetSizing.I.GetOptions(action.Value, analysisStreet.Value.ToHandStage()).ToList();
			}

			return new List<BetSizingOption>();
		}

		public List<int> GetBoardGroupIds()
		{
			if (this.BoardGroupsIds.Count > 0)
			{
				return this.BoardGroupsIds;
			}

			// Board groups depend only on the latest action street: none or preflop gives empty,
			// and flop, turn or river picks the matching config list.
			Streets? analysisStreet = GetLastActionsStreet();

			if (!analysisStreet.HasValue || analysisStreet.Value == Poker.Streets.Preflop)
			{
				return new List<int>();
			}

			if (analysisStreet.Value == Poker.Streets.Flop)
			{
				return ConfigBoardGroups.I.FlopGroups;
			}

			if (analysisStreet.Value == Poker.Streets.Turn)
			{
				return ConfigBoardGroups.I.TurnGroups;
			}

			if (analysisStreet.Value == Poker.Streets.River)
			{
				return ConfigBoardGroups.I.RiverGroups;
			}

			return new List<int>();
		}

		public IEnumerable<int> GetDependancyFilterIds()
		{
			// Collects the FilterId of every non-null stat range on every action. Unlike
			// GetFiltersToImport, zero ids and repeats are kept.
			return this.GetAllActions().Where(x => x.StatRanges != null).SelectMany(x => x.StatRanges).NotNull().Select(x => x.FilterId);
		}

		/// <summary>
		/// Each SetActions overload replaces the whole street entry, dropping any rows or street
		/// details it had before.
		/// </summary>
		public Filter SetActions(List<ActionInFilter> actions, Streets street)
		{
			SetStreetOptions(new StreetFilterOptions(street, actions));
			return this;
		}

		public Filter SetActions(Streets street, params List<ActionInFilter>[] actionRows)
		{
			SetStreetOptions(new StreetFilterOptions(street, actionRows));
			return this;
		}

		public Filter SetActions(Streets street, params ActionInFilter[] pars)
		{
			return SetActions(pars.ToList(), street);
		}


		/// <summary>
		/// Builds a dark-background panel: the name line, then non-default streets in street order,
		/// then hand strength and hand details sections that are added only when non-default.
		/// </summary>
		public StackPanel GetDescriptionView(bool isExpanded = false)
		{
			ConfigFilterDescription config = ConfigFilterDescription.I;

			StackPanel panel = new StackPanel {Background = "#353535".ToBrush()};

			panel.AddTextBlock($"{this.Name}{(this.IsLocked ? $" [{this.PackName}]" : null)}")
				.WithFontOptions(config.FilterNameFont)
				.WithMargin(bottom: 10);

			// Locked filters stop after the name when their pack is not purchased or the auto
			// description is hidden.
			if (this.IsLocked && (!LicenseProvider.IsPackPurchased(this.PackId) || this.IsAutoDescriptionHidden))
			{
				return panel;
			}

			foreach (StreetFilterOptions street in this.Streets.Where(x => !x.IsDefault()).ToList().SortBy(x => x.Street))
			{
				panel.AddTextBlock(
						$"{((street.Street != Poker.Streets.Preflop && this.IsStreetsOR) ? Properties.Common.OrCaps + " " : null)}" +
						$"{street.Street}")
					.WithFontOptions(config.StreetFont);

				if (street.StreetDetails != null &&
				    !street.StreetDetails.IsDefault())
				{
					// Every line of a multi-line street detail is indented, not only the first.
					panel.AddTextBlock(
							$"{config.Indent}{street.StreetDetails.GetDescription().Replace("\n", "\n" + config.Indent)}")
						.WithFontOptions(config.DetailsFont)
						.WithMargin(top: config.LineGap);
				}

				// Action rows are laid out left to right: the first row goes straight into this
				// stack, and each later row nests one level deeper.
				StackPanel stack = panel.AddHorizontalStackPanel();

				List<ActionRow> actionRows = street.ActionRows.Where(x => !x.IsDefault()).ToList();
				for (int i = 0; i < actionRows.Count; i++)
				{
					ActionRow row = actionRows[i];
					TextBlock actionTB = new TextBlock {LineHeight = config.LineHeight, LineStackingStrategy = LineStackingStrategy.BlockLineHeight};
					foreach (ActionInFilter action in row.Actions)
					{
						foreach (Inline inline in action.GetDescriptionInlines())
						{
							actionTB.Inlines.Add(inline);
							// A line break follows every inline, so each description inline sits
							// on its own line.
							actionTB.Inlines.Add(new LineBreak());
						}
					}

					if (i == 0)
					{
						stack.AddChild(actionTB);
					}
					else
					{
						// Each later row gets its own horizontal stack wrapped in an OR container
						// with a 20-unit left margin. That stack becomes the target for the next
						// row, so three rows nest two levels deep.
						StackPanel newStack = new StackPanel {Orientation = Orientation.Horizontal}
							.WithChildren(actionTB);

						stack.AddChild(newStack
							.PackIntoAutoDescriptionORContainer(isExpanded)
							.WithMargin(left: 20));
						stack = newStack;
					}
				}
			}

			if (!this.HandStregth.IsDefault())
			{
				panel.AddTextBlock(Properties.Common.HandStrength.ToUpper())
					.WithFontOptions(config.TitleFont)
					.WithMargin(top: 2 * config.LineGap);
				panel.AddChild(this.HandStregth.GetDescriptionView())
					.WithMargin(top: config.LineGap, bottom: 8);
			}

			if (!this.IsHandOptionsDefault())
			{
				panel.AddTextBlock(Properties.FilterEditor.HandDetails.ToUpper())
					.WithFontOptions(config.TitleFont)
					.WithMargin(top: 2 * config.LineGap);


				TextBlock handOptionsDescriptionTextBlock = panel.AddTextBlock(null)
					.WithMargin();
				handOptionsDescriptionTextBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
				handOptionsDescriptionTextBlock.LineHeight = config.LineHeight;

				// PlayersPosition and the two hidden keys are left out here; the position is
				// printed separately below, and the hidden keys never appear.
				IEnumerable<Run> handOptionsDataRuns = AutoDescriptionHelper.GetDescription(this.HandOptions
					.Where(x => !x.Key
						.Equals(HandOptionParameters.PlayersPosition) && !x.Key.Equals(HandOptionParameters.BBHiddenRight) && !x.Key.Equals(HandOptionParameters.BuyInHiddenRight)).ToDictionary(kv => kv.Key, kv => kv.Value),
					getParDescription: x => AutoDescriptionHelper.GetDescription(x));


				// The position is stored as a double in HandOptions and cast back to the Positions
				// flags; None is not printed.
				if (this.HandOptions.TryGetValue(HandOptionParameters.PlayersPosition, out double position) && (Positions)position != Positions.None)
				{
					// The position line is added before the other runs, although the runs were
					// built first.
					handOptionsDescriptionTextBlock.Inlines.Add(new Run(Properties.FilterEditor.PlayersPosition + ": " + ((Positions)position).ToStringRepresentation()).WithFontOptions(config.DetailsFont));
					handOptionsDescriptionTextBlock.Inlines.Add(new LineBreak());
				}

				foreach (Run run in handOptionsDataRuns)
				{
					handOptionsDescriptionTextBlock.Inlines.Add(run);
					handOptionsDescriptionTextBlock.Inlines.Add(new LineBreak());
				}
			}

			return panel;
		}

		/// <summary>
		/// Lazily yields referenced filter ids that are non-zero and not in the given set: first
		/// from action stat ranges, then from the hand-strength board. The set is not updated here,
		/// so an id referenced twice is yielded twice.
		/// </summary>
		public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds)
		{
			foreach (var action in GetAllActions())
			{
				if (action.StatRanges == null)
				{
					continue;
				}

				foreach (var range in action.StatRanges)
				{
					if (range.FilterId != 0 && !importedItemdsIds.Contains(range.FilterId))
					{
						yield return range.FilterId;
					}
				}
			}

			if (this.HandStregth.Card != null)
			{
				if (this.HandStregth.Card.Board.FilterToImport != 0 && !importedItemdsIds.Contains(this.HandStregth.Card.Board.FilterToImport))
				{
					yield return this.HandStregth.Card.Board.FilterToImport;
				}
			}
		}

		public bool DependsOnBoard()
		{
			return HandStregth != null && HandStregth.DependsOnBoard();
		}

		public bool DependsOnHoleCardsPs()
		{
			return HandStregth != null && HandStregth.DependsOnHoleCardsPS();
		}

		#endregion

		public IEnumerable<ActionInFilter> GetFirstPlayerPreflopActions()
		{
			return GetFirstPlayerActionsOnStreet(Poker.Streets.Preflop);
		}

		public IEnumerable<ActionInFilter> GetFirstPlayerActionsOnStreet(Streets street)
		{
			// For each row on the street, takes its first player action and skips rows that have
			// none; a missing street gives an empty sequence instead of null.
			return GetStreetOptions(street)
				?.ActionRows
				.Select(row => row.Actions.FirstOrDefault(action => action.IsPlayersAction))
				.NotNull()
				?? Enumerable.Empty<ActionInFilter>();
		}

		public IEnumerable<ActionInFilter> GetFirstVillainPreflopActions()
		{
			return GetFirstVillainActionsOnStreet(Poker.Streets.Preflop);
		}

		public IEnumerable<ActionInFilter> GetFirstVillainActionsOnStreet(Streets street)
		{
			// Same as the player version, but matches villain actions.
			return GetStreetOptions(street)
				?.ActionRows
				.Select(row => row.Actions.FirstOrDefault(action => action.IsVillainsAction))
				.NotNull()
				?? Enumerable.Empty<ActionInFilter>();
		}

		public IEnumerable<ActionInFilter> GetFirstPreflopActions(Func<ActionInFilter, bool> filterFunc)
		{
			return GetFirstActions(filterFunc, Poker.Streets.Preflop);
		}

		/// <summary>
		/// Unlike the player and villain versions, the street must exist; GetStreetOptions
		/// returning null makes the enumeration throw when it is iterated.
		/// </summary>
		public IEnumerable<ActionInFilter> GetFirstActions(Func<ActionInFilter, bool> filterFunc, Streets street)
		{
			foreach (ActionInFilter actionInFilter in GetStreetOptions(street).ActionRows.Select(x => x.Actions.FirstOrDefault(filterFunc)))
			{
				if (actionInFilter != null)
				{
					yield return actionInFilter;
				}
			}
		}

		/// <summary>
		/// Walks streets in list order and yields each action that matches the filter and that
		/// IsFirstAction accepts for its street.
		/// </summary>
		public IEnumerable<ActionInFilter> GetFirstActions(Func<ActionInFilter, bool> filterFunc)
		{
			foreach (StreetFilterOptions streetData in this.Streets)
			{
				foreach (var action in streetData.ActionRows.SelectMany(x => x.Actions).Where(action => filterFunc(action) && IsFirstAction(action, streetData.Street, filterFunc)))
				{
					yield return action;
				}
			}
		}

		public ActionInFilter GetFirstAction(Func<ActionInFilter, bool> predicate)
		{
			return GetFirstActions(predicate).FirstOrDefault();
		}

		public IEnumerable<ActionInFilter> GetLastPreflopActions()
		{
			return GetLastActions(Poker.Streets.Preflop);
		}

		public IEnumerable<ActionInFilter> GetLastActions(Streets street)
		{
			// Takes the last action of every row, whatever its kind; the street must exist and
			// each row must be non-empty, or the enumeration throws.
			return GetStreetOptions(street).ActionRows.Select(x => x.Actions.Last());
		}

		public IEnumerable<ActionInFilter> GetLastVillainsActions(Streets street)
		{
			// Yields one entry per row, with null for rows that have no villain action.
			return GetStreetOptions(street).ActionRows.Select(x => x.Actions.LastOrDefault(action => action.IsVillainsAction));
		}

		/// <summary>
		/// The action must be first within its street, as StreetFilterOptions decides. It is also
		/// rejected when an earlier street already has a matching action in every row. Example:
		/// with a matching raise in each preflop row, a matching flop action is not first.
		/// </summary>
		public bool IsFirstAction(ActionInFilter action, Streets street, Func<ActionInFilter, bool> filterFunc)
		{
			if (!this.GetStreetOptions(street).IsFirstAction(action, filterFunc))
			{
				return false;
			}

			if (GetPreviousStreetDatas(street).Any(x => x.ActionRows.All(y => y.Actions.Any(filterFunc))))
			{
				return false;
			}

			return true;
		}

		public IEnumerable<StreetFilterOptions> GetPreviousStreetDatas(Streets street)
		{
			// Compares street enum values and yields in list order, not sorted order.
			foreach (StreetFilterOptions streetData in Streets)
			{
				if (streetData.Street < street)
				{
					yield return streetData;
				}
			}
		}

		public bool HasMultiplePreflopActionRows()
		{
			// A missing preflop entry gives null > 1, which is false.
			return GetStreetOptions(Poker.Streets.Preflop)?.ActionRows.Count > 1;
		}

		public Filter AddPreflopActionsRow(params ActionInFilter[] actions)
		{
			return AddActionsRow(Poker.Streets.Preflop, actions);
		}

		public Filter AddActionsRow(Streets street, params ActionInFilter[] actions)
		{
			// Creates the street entry if needed, so rows can be added to a street the filter did
			// not have.
			this.GetOrCreateStreetOptions(street).AddActionRow(actions);

			return this;
		}

		public Positions PlayersPositions()
		{
			// The full set of seat flags, used as "no restriction" when either source gives
			// nothing.
			const Positions allPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 |
										   Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
			// The position from hand options arrives as a double and is cast to the int bit mask;
			// 0 means unrestricted.
			int pos = (int)HandOptions.GetValue(HandOptionParameters.PlayersPosition);

			// Takes the first preflop player action whose positions are neither the full set nor
			// None.
			int heroPositions = (int)this.GetAllPlayerActions(Poker.Streets.Preflop).Select(x => x.Positions).NotEqual(allPositions).NotEqual(Positions.None).FirstOrDefault();

			if (pos == 0)
			{
				pos = (int)allPositions;
			}

			if (heroPositions == 0)
			{
				heroPositions = (int)allPositions;
			}

			// Intersects both masks. Example: hand options BTN|CO and a hero action on BTN|SB give
			// BTN; if both are unrestricted the full set comes back.
			return (Positions)(heroPositions & pos);
		}

		public Positions VillainsPositions()
		{
			// Ors together the positions of every preflop villain action; a result of None means
			// no restriction, so the full set is returned.
			Positions pos = Positions.None;

			this.GetAllActions(Poker.Streets.Preflop)
			    .Where(x => x.IsVillainsAction)
			    .ForEach(x => pos |= x.Positions);

			if (pos == Positions.None)
			{
				return Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 |
				       Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
			}

			return pos;
		}

		/// <summary>
		/// Must run on both filters before IsSubfilter or IsHandOptionsOverlap. It caches the
		/// hand-strength default flag, permanently removes default streets from Streets, builds the
		/// hand-options overlap helper and prepares every action for overlap checks.
		/// </summary>
		public Filter PrepareToSubfilterChecking()
		{
			this._isHandStrengthDefault = this.HandStregth.IsDefault();

			this.Streets.RemoveAll(x => x.IsDefault());

			_handOptionsParametersOverlayHelper = new HandOptionsParametersOverlayHelper(this.HandOptions).Build();

			foreach (var actionInFilter in this.GetAllActions())
			{
				actionInFilter.PrepareToOverlapCheking();
			}

			return this;
		}

		/// <summary>
		/// Decides whether this filter's hands fall within other's. Other must have default hand
		/// strength, and its hand options must overlap this filter's. Every non-default street of
		/// other must overlap the matching street here. requiresHitCase comes back true when a
		/// street of this filter has no counterpart in other, or when this filter has hand-strength
		/// conditions.
		/// </summary>
		public bool IsSubfilter(Filter other, out bool requiresHitCase)
		{
			requiresHitCase = false;
			if (!other._isHandStrengthDefault)
			{
				return false;
			}

			if (!other.IsHandOptionsOverlap(this))
			{
				return false;
			}

			foreach (StreetFilterOptions streetOption in this.Streets.Where(x => !x.IsDefault()))
			{
				StreetFilterOptions otherStreetOption = other.GetStreetOptions(streetOption.Street);

				// A default street in other restricts nothing, so it is handled as absent.
				if (otherStreetOption != null && otherStreetOption.IsDefault())
				{
					otherStreetOption = null;
				}

				// Other must not constrain a later street while leaving this street open, or the
				// two streets cannot be matched in order.
				if (otherStreetOption == null && other.Streets.Any(x => x.Street > streetOption.Street && !x.IsDefault()))
				{
					return false;
				}

				// Overlaps also writes requiresHitCase, so the flag reflects the last street
				// compared, unless a later absent street forces it true.
				if (otherStreetOption != null && !otherStreetOption.Overlaps(streetOption, out requiresHitCase))
				{
					return false;
				}

				if (otherStreetOption == null)
				{
					requiresHitCase = true;
					continue;
				}
			}

			// HasNoStatRange selects other's streets for which this filter has no entry or a
			// default one; every such street must be default in other too.
			foreach (StreetFilterOptions streetOption in other.Streets.Where(HasNoStatRange))
			{
				if (!streetOption.IsDefault())
				{
					return false;
				}
			}

			if (!this._isHandStrengthDefault && this.HandStregth.ContainsHandStrengthConditions)
			{
				requiresHitCase = true;
			}

			return true;
		}

		/// <summary>
		/// Each constraint set on this filter must also be set on other and be compatible with it.
		/// Ranges must overlap within a 1e-5 tolerance, tri-state flags must have the same value,
		/// and position masks must overlap. Constraints set only on other are not checked here.
		/// </summary>
		public bool IsHandOptionsOverlap(Filter other)
		{
			// If this has no hand options and other does, this restricts nothing and passes; the
			// reverse case fails. Both empty falls through to the helper checks.
			if (this.HandOptions.Count == 0 && other.HandOptions.Count != 0)
			{
				return true;
			}

			if (other.HandOptions.Count == 0 && this.HandOptions.Count != 0)
			{
				return false;
			}

			// Example: this player-count range 2–4 and other 3–6 overlap, so the check passes; if
			// other had no range, it fails.
			if (this._handOptionsParametersOverlayHelper.PlayersInHandRange != null &&
				(other._handOptionsParametersOverlayHelper.PlayersInHandRange == null || !this._handOptionsParametersOverlayHelper.PlayersInHandRange.Overlaps(other._handOptionsParametersOverlayHelper.PlayersInHandRange, 1e-5)))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.AnteRange != null &&
				(other._handOptionsParametersOverlayHelper.AnteRange == null || !this._handOptionsParametersOverlayHelper.AnteRange.Overlaps(other._handOptionsParametersOverlayHelper.AnteRange, 1e-5)))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.BBHiddenRange != null &&
				(other._handOptionsParametersOverlayHelper.BBHiddenRange == null || !this._handOptionsParametersOverlayHelper.BBHiddenRange.Overlaps(other._handOptionsParametersOverlayHelper.BBHiddenRange, 1e-5)))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.BuyInHiddenRange != null &&
				(other._handOptionsParametersOverlayHelper.BuyInHiddenRange == null || !this._handOptionsParametersOverlayHelper.BuyInHiddenRange.Overlaps(other._handOptionsParametersOverlayHelper.BuyInHiddenRange, 1e-5)))
			{
				return false;
			}

			// A flag set on this filter requires other to have the same flag set to the same
			// value; a flag that is null on this filter is ignored.
			if (this._handOptionsParametersOverlayHelper.HasStraddle.HasValue &&
				(other._handOptionsParametersOverlayHelper.HasStraddle.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.HasStraddle.GetValueOrDefault() ||
				 other._handOptionsParametersOverlayHelper.HasStraddle.HasValue != this._handOptionsParametersOverlayHelper.HasStraddle.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.HasNoStraddle.HasValue &&
				(other._handOptionsParametersOverlayHelper.HasNoStraddle.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.HasNoStraddle.GetValueOrDefault() ||
				 other._handOptionsParametersOverlayHelper.HasNoStraddle.HasValue != this._handOptionsParametersOverlayHelper.HasNoStraddle.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.IsHeroOnStraddle.HasValue &&
				(other._handOptionsParametersOverlayHelper.IsHeroOnStraddle.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.IsHeroOnStraddle.GetValueOrDefault() ||
				 other._handOptionsParametersOverlayHelper.IsHeroOnStraddle.HasValue != this._handOptionsParametersOverlayHelper.IsHeroOnStraddle.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.HeroOnBB.HasValue &&
				(other._handOptionsParametersOverlayHelper.HeroOnBB.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.HeroOnBB.GetValueOrDefault() ||
				 other._handOptionsParametersOverlayHelper.HeroOnBB.HasValue != this._handOptionsParametersOverlayHelper.HeroOnBB.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.HeroOnSB.HasValue &&
				(other._handOptionsParametersOverlayHelper.HeroOnSB.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.HeroOnSB.GetValueOrDefault() ||
				 other._handOptionsParametersOverlayHelper.HeroOnSB.HasValue != this._handOptionsParametersOverlayHelper.HeroOnSB.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.HeroOnSbOrBB.HasValue &&
				(other._handOptionsParametersOverlayHelper.HeroOnSbOrBB.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.HeroOnSbOrBB.GetValueOrDefault() ||
				 other._handOptionsParametersOverlayHelper.HeroOnSbOrBB.HasValue != this._handOptionsParametersOverlayHelper.HeroOnSbOrBB.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.IsSomebodyPostedBlindsOutOfQueue.HasValue &&
				(other._handOptionsParametersOverlayHelper.IsSomebodyPostedBlindsOutOfQueue.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.IsSomebodyPostedBlindsOutOfQueue.GetValueOrDefault() ||
				 other._handOptionsParametersOverlayHelper.IsSomebodyPostedBlindsOutOfQueue.HasValue != this._handOptionsParametersOverlayHelper.IsSomebodyPostedBlindsOutOfQueue.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.IsFishOnSB.HasValue && (other._handOptionsParametersOverlayHelper.IsFishOnSB.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.IsFishOnSB.GetValueOrDefault() ||
				                                                                 other._handOptionsParametersOverlayHelper.IsFishOnSB.HasValue != this._handOptionsParametersOverlayHelper.IsFishOnSB.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.IsFishOnSBorBB.HasValue && (other._handOptionsParametersOverlayHelper.IsFishOnSBorBB.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.IsFishOnSBorBB.GetValueOrDefault() ||
				                                                                     other._handOptionsParametersOverlayHelper.IsFishOnSBorBB.HasValue != this._handOptionsParametersOverlayHelper.IsFishOnSBorBB.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.IsRegsOnBlinds.HasValue &&
				(other._handOptionsParametersOverlayHelper.IsRegsOnBlinds.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.IsRegsOnBlinds.GetValueOrDefault() ||
				 other._handOptionsParametersOverlayHelper.IsRegsOnBlinds.HasValue != this._handOptionsParametersOverlayHelper.IsRegsOnBlinds.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.IsOmaha.HasValue && (other._handOptionsParametersOverlayHelper.IsOmaha.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.IsOmaha.GetValueOrDefault() ||
				                                                               other._handOptionsParametersOverlayHelper.IsOmaha.HasValue != this._handOptionsParametersOverlayHelper.IsOmaha.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.IsHoldem.HasValue && (other._handOptionsParametersOverlayHelper.IsHoldem.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.IsHoldem.GetValueOrDefault() ||
				                                                               other._handOptionsParametersOverlayHelper.IsHoldem.HasValue != this._handOptionsParametersOverlayHelper.IsHoldem.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.IsZoom.HasValue && (other._handOptionsParametersOverlayHelper.IsZoom.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.IsZoom.GetValueOrDefault() ||
				                                                             other._handOptionsParametersOverlayHelper.IsZoom.HasValue != this._handOptionsParametersOverlayHelper.IsZoom.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.IsFishOnBB.HasValue && (other._handOptionsParametersOverlayHelper.IsFishOnBB.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.IsFishOnBB.GetValueOrDefault() ||
				                                                                 other._handOptionsParametersOverlayHelper.IsFishOnBB.HasValue != this._handOptionsParametersOverlayHelper.IsFishOnBB.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.IsFishOnStraddle.HasValue &&
				(other._handOptionsParametersOverlayHelper.IsFishOnStraddle.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.IsFishOnStraddle.GetValueOrDefault() ||
				 other._handOptionsParametersOverlayHelper.IsFishOnStraddle.HasValue != this._handOptionsParametersOverlayHelper.IsFishOnStraddle.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.IsRegOnStraddle.HasValue &&
				(other._handOptionsParametersOverlayHelper.IsRegOnStraddle.GetValueOrDefault() != this._handOptionsParametersOverlayHelper.IsRegOnStraddle.GetValueOrDefault() ||
				 other._handOptionsParametersOverlayHelper.IsRegOnStraddle.HasValue != this._handOptionsParametersOverlayHelper.IsRegOnStraddle.HasValue))
			{
				return false;
			}

			if (this._handOptionsParametersOverlayHelper.ChipsumRange != null &&
				(other._handOptionsParametersOverlayHelper.ChipsumRange == null || !this._handOptionsParametersOverlayHelper.ChipsumRange.Overlaps(other._handOptionsParametersOverlayHelper.ChipsumRange, 1e-5)))
			{
				return false;
			}

			// Position masks need only share at least one seat, not be equal.
			if (this._handOptionsParametersOverlayHelper.PlayersPosition != null)
			{
				if (other._handOptionsParametersOverlayHelper.PlayersPosition == null)
				{
					return false;
				}

				if (!this._handOptionsParametersOverlayHelper.PlayersPosition.Value.Overlaps(other._handOptionsParametersOverlayHelper.PlayersPosition.Value))
				{
					return false;
				}
			}

			if (this._handOptionsParametersOverlayHelper.BigBlindRange != null &&
				(other._handOptionsParametersOverlayHelper.BigBlindRange == null || !this._handOptionsParametersOverlayHelper.BigBlindRange.Overlaps(other._handOptionsParametersOverlayHelper.BigBlindRange, 1e-5)))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// True when this filter has no entry for x's street or only a default one; it does not
		/// look at stat ranges.
		/// </summary>
		private bool HasNoStatRange(StreetFilterOptions x)
		{
			return this.GetStreetOptions(x.Street)?.IsDefault() ?? true;
		}
	}
}
