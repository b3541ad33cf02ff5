/*
 * Lets a user edit a hand-data action filter and summarizes a filter as removable cells. SetModel
 * builds lists of selectable rows from helper catalogs. Each row starts selected when the model's
 * list contains its value, and the street, player-count and last-action flags are copied across.
 * GetModel writes the selected values and these scalars back into the model instance it is given.
 * Every property setter raises a change notification. ToFilterCells turns a filter into a lazy
 * sequence of cells, each holding a label and an action that clears that part of the filter on a
 * target.
 */
using Common;
using ZenreVex.Poker;
using ZenreVex.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
	public class ReportHandDataActionFilterViewModel : ViewModelBase<ReportHandDataActionFilter>
	{
		private Streets? allInStreet;

		private Streets? lastStreet;

		private PlayersCountOnFlop? playersCountOnFlop;

		private List<PreflopActionRowViewModel> preflopActionRows;

		/// <summary>
		/// The postflop lists are created here because SetModel adds to them instead of assigning
		/// new lists. The preflop lists stay null until SetModel assigns them.
		/// </summary>
		private List<PostflopActionRowViewModel> flopActionRows = new List<PostflopActionRowViewModel>();

		private List<PostflopActionRowViewModel> turnActionRows = new List<PostflopActionRowViewModel>();

		private List<PostflopActionRowViewModel> riverActionRows = new List<PostflopActionRowViewModel>();

		private List<PreflopActionFacingViewModel> preflopActionFacing;

		private bool isLastPlayersActionOnStreetPreflop;

		private bool isLastPlayersActionOnStreetFlop;

		private bool isLastPlayersActionOnStreetTurn;

		private bool isLastPlayersActionOnStreetRiver;

		public ReportHandDataActionFilterViewModel(ReportHandDataActionFilter model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(ReportHandDataActionFilter model)
		{
			// The options come from the helper catalog, not from the model. A model value that is
			// missing from the catalog gets no row, so GetModel drops it on the way back. For
			// example, if the model holds one catalog value, only that entry starts selected.
			PreflopActionFacing = (from x in PreflopActionFacingHelper.AllPreflopActionFacingExceptOther
			select new PreflopActionFacingViewModel(x, model.PreflopActionFacing.Contains(x))).ToList();
			PreflopActionRows = (from x in ActionRowsHelper.AvailablePreflopRowsExceptNone
			select new PreflopActionRowViewModel(x, model.PreflopActionRows.Contains(x))).ToList();
			// One loop fills the flop, turn and river lists together, so all three share the
			// catalog's row order. Each street checks its own model list for the selection.
			foreach (PostflopActionRows action in ActionRowsHelper.AvailablePostflopRowsExceptNone)
			{
				PostflopActionRowViewModel item = new PostflopActionRowViewModel(action, model.FlopActionRows.Contains(action));
				FlopActionRows.Add(item);
				TurnActionRows.Add(new PostflopActionRowViewModel(action, model.TurnActionRows.Contains(action)));
				RiverActionRows.Add(new PostflopActionRowViewModel(action, model.RiverActionRows.Contains(action)));
			}
			AllInStreet = model.AllInStreet;
			LastStreet = model.LastStreet;
			PlayersCountOnFlop = model.PlayersCountOnFlop;
			IsLastPlayersActionOnStreetPreflop = model.IsLastPlayersActionOnStreetPreflop;
			IsLastPlayersActionOnStreetFlop = model.IsLastPlayersActionOnStreetFlop;
			IsLastPlayersActionOnStreetTurn = model.IsLastPlayersActionOnStreetTurn;
			IsLastPlayersActionOnStreetRiver = model.IsLastPlayersActionOnStreetRiver;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ReportHandDataActionFilter GetModel(ReportHandDataActionFilter model)
		{
			// Each list is replaced by a new list of the selected items in catalog order, whatever
			// order the model had before. The same instance that was passed in is returned.
			model.PreflopActionFacing = (from x in PreflopActionFacing
			where x.IsSelected
			select x.Action).ToList();
			model.PreflopActionRows = (from x in PreflopActionRows
			where x.IsSelected
			select x.Row).ToList();
			model.FlopActionRows = (from x in FlopActionRows
			where x.IsSelected
			select x.Row).ToList();
			model.TurnActionRows = (from x in TurnActionRows
			where x.IsSelected
			select x.Row).ToList();
			model.RiverActionRows = (from x in RiverActionRows
			where x.IsSelected
			select x.Row).ToList();
			model.AllInStreet = AllInStreet;
			model.LastStreet = LastStreet;
			model.PlayersCountOnFlop = PlayersCountOnFlop;
			model.IsLastPlayersActionOnStreetPreflop = IsLastPlayersActionOnStreetPreflop;
			model.IsLastPlayersActionOnStreetFlop = IsLastPlayersActionOnStreetFlop;
			model.IsLastPlayersActionOnStreetTurn = IsLastPlayersActionOnStreetTurn;
			model.IsLastPlayersActionOnStreetRiver = IsLastPlayersActionOnStreetRiver;
			return model;
		}

		/// <summary>
		/// A new list is built on every get, with the four streets in play order. The element type
		/// is nullable, matching the nullable AllInStreet and LastStreet properties.
		/// </summary>
		public List<Streets?> AvailableStreets
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				List<Streets?> list = new List<Streets?>();
				list.Add(Streets.Preflop);
				list.Add(Streets.Flop);
				list.Add(Streets.Turn);
				list.Add(Streets.River);
				return list;
			}
		}

		public List<PlayersCountOnFlop?> AvailablePlayerCounts
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				List<PlayersCountOnFlop?> list = new List<PlayersCountOnFlop?>();
				// The namespace qualifier makes the name resolve to the enum type rather than to
				// this class's property of the same name.
				list.Add(Poker.PlayersCountOnFlop.Two);
				list.Add(Poker.PlayersCountOnFlop.Three);
				list.Add(Poker.PlayersCountOnFlop.FourOrMore);
				return list;
			}
		}

		public Streets? AllInStreet
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return allInStreet;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The notification is raised on every set, even when the value is unchanged. The
				// same holds for every setter below.
				allInStreet = value;
				RaisePropertyChanged("AllInStreet");
			}
		}

		public Streets? LastStreet
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return lastStreet;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				lastStreet = value;
				RaisePropertyChanged("LastStreet");
			}
		}

		public PlayersCountOnFlop? PlayersCountOnFlop
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return playersCountOnFlop;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				playersCountOnFlop = value;
				RaisePropertyChanged("PlayersCountOnFlop");
			}
		}

		public List<PreflopActionRowViewModel> PreflopActionRows
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return preflopActionRows;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				preflopActionRows = value;
				RaisePropertyChanged("PreflopActionRows");
			}
		}

		public List<PostflopActionRowViewModel> FlopActionRows
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return flopActionRows;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				flopActionRows = value;
				RaisePropertyChanged("FlopActionRows");
			}
		}

		public List<PostflopActionRowViewModel> TurnActionRows
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return turnActionRows;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				turnActionRows = value;
				RaisePropertyChanged("TurnActionRows");
			}
		}

		public List<PostflopActionRowViewModel> RiverActionRows
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return riverActionRows;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				riverActionRows = value;
				RaisePropertyChanged("RiverActionRows");
			}
		}

		public List<PreflopActionFacingViewModel> PreflopActionFacing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return preflopActionFacing;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				preflopActionFacing = value;
				RaisePropertyChanged("PreflopActionFacing");
			}
		}

		public bool IsLastPlayersActionOnStreetPreflop
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isLastPlayersActionOnStreetPreflop;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isLastPlayersActionOnStreetPreflop = value;
				RaisePropertyChanged("IsLastPlayersActionOnStreetPreflop");
			}
		}

		public bool IsLastPlayersActionOnStreetFlop
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isLastPlayersActionOnStreetFlop;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isLastPlayersActionOnStreetFlop = value;
				RaisePropertyChanged("IsLastPlayersActionOnStreetFlop");
			}
		}

		public bool IsLastPlayersActionOnStreetTurn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isLastPlayersActionOnStreetTurn;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isLastPlayersActionOnStreetTurn = value;
				RaisePropertyChanged("IsLastPlayersActionOnStreetTurn");
			}
		}

		public bool IsLastPlayersActionOnStreetRiver
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isLastPlayersActionOnStreetRiver;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isLastPlayersActionOnStreetRiver = value;
				RaisePropertyChanged("IsLastPlayersActionOnStreetRiver");
			}
		}

		/// <summary>
		/// This is an iterator, so nothing runs until the sequence is enumerated, and it runs again
		/// on each enumeration. The lists and scalars are read from the filter argument, but the
		/// "+" suffixes use this view model's IsLastPlayersActionOnStreet flags. An empty list or a
		/// null scalar yields no cell, and cells always come out in the fixed order below.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ReportFilterCellViewModel> ToFilterCells(ReportHandDataActionFilter filter)
		{
			if (filter.PreflopActionFacing.Count != 0)
			{
				// Each facing value is localized by looking up its enum name in the Poker
				// resources, and the results are joined with commas.
				string facing = filter.PreflopActionFacing.AggregateToStr(x => PropertiesHelper<Properties.Poker>.GetValue(x.ToString()), ",");
				// The removal action sets an empty list rather than null on the target's action
				// filter. This keeps the Count checks above working when the cells are rebuilt.
				yield return new ReportFilterCellViewModel(string.Format("{0}: {1}", Properties.Poker.PreflopActionFacing, facing), x => x.ReportHandDataFilter.ActionFilter.PreflopActionFacing = new List<PreflopActionFacing>());
			}
			if (filter.PreflopActionRows.Count != 0)
			{
				string rows = filter.PreflopActionRows.AggregateToStr(x => x.ToString(), ",");
				// Rows show their raw enum names, not localized text. When the matching flag is
				// false, "+" is appended, and a null argument formats as nothing. For example,
				// rows A and B with the flag false give "label: A,B+", and with the flag true give
				// "label: A,B".
				yield return new ReportFilterCellViewModel(string.Format("{0}: {1}{2}", Properties.Poker.Preflop, rows, IsLastPlayersActionOnStreetPreflop ? null : "+"), x => x.ReportHandDataFilter.ActionFilter.PreflopActionRows = new List<PreflopActionRows>());
			}
			if (filter.FlopActionRows.Count != 0)
			{
				string rows = filter.FlopActionRows.AggregateToStr(x => x.ToString(), ",");
				// Flop cell, built like the preflop one but checked against the flop flag. Its
				// removal action resets the flop rows to an empty list.
				yield return new ReportFilterCellViewModel(string.Format("{0}: {1}{2}", Properties.Poker.Flop, rows, IsLastPlayersActionOnStreetFlop ? null : "+"), x => x.ReportHandDataFilter.ActionFilter.FlopActionRows = new List<PostflopActionRows>());
			}
			if (filter.TurnActionRows.Count != 0)
			{
				string rows = filter.TurnActionRows.AggregateToStr(x => x.ToString(), ",");
				yield return new ReportFilterCellViewModel(string.Format("{0}: {1}{2}", Properties.Poker.Turn, rows, IsLastPlayersActionOnStreetTurn ? null : "+"), x => x.ReportHandDataFilter.ActionFilter.TurnActionRows = new List<PostflopActionRows>());
			}
			if (filter.RiverActionRows.Count != 0)
			{
				string rows = filter.RiverActionRows.AggregateToStr(x => x.ToString(), ",");
				// River is the last list-based cell. Turn and river follow the flop pattern, each
				// with its own flag and removal target.
				yield return new ReportFilterCellViewModel(string.Format("{0}: {1}{2}", Properties.Poker.River, rows, IsLastPlayersActionOnStreetRiver ? null : "+"), x => x.ReportHandDataFilter.ActionFilter.RiverActionRows = new List<PostflopActionRows>());
			}
			// Nullable scalars are cleared by setting them to null. The street value is printed
			// with its enum ToString, without localization.
			if (filter.AllInStreet.HasValue)
			{
				yield return new ReportFilterCellViewModel(string.Format("{0}: {1}", Properties.Poker.AllInStreet, filter.AllInStreet.Value), x => x.ReportHandDataFilter.ActionFilter.AllInStreet = null);
			}
			if (filter.LastStreet.HasValue)
			{
				// The last street is shown the same way as the all-in street and is cleared to
				// null.
				yield return new ReportFilterCellViewModel(string.Format("{0}: {1}", Properties.Poker.LastStreet, filter.LastStreet.Value), x => x.ReportHandDataFilter.ActionFilter.LastStreet = null);
			}
			if (filter.PlayersCountOnFlop.HasValue)
			{
				// Unlike the streets, the player count is localized by looking up its enum name in
				// the Common resources, not the Poker ones.
				string count = PropertiesHelper<Properties.Common>.GetValue(filter.PlayersCountOnFlop.Value.ToString());
				yield return new ReportFilterCellViewModel(string.Format("{0}: {1}", Properties.Poker.PlayersCountOnFlop, count), x => x.ReportHandDataFilter.ActionFilter.PlayersCountOnFlop = null);
			}
		}
	}
}
