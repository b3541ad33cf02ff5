/*
 * Builds, for each player of a hand, bitmasks of his hand values and of the board on flop, turn
 * and river, then matches hand-strength filters against them. The constructor fills a dictionary
 * keyed by nickname, and CheckHandForFilter and HitsCase look a player up and hand his mask to the
 * static Compare or HitCase. A filter is an expression string whose cell keys are swapped for
 * "True" or "False" text and then evaluated by HandStrengthExpressionHelper. Compare returns two
 * results: Case, where every mask of the cell hits, and Opp, a looser result that mainly rests on
 * the board masks.
 */
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex
{
	public class HandStrengthAnalyzer
	{
		private readonly Dictionary<string, HandHsMask> againstPlayersHandHsMasks;

		/// <summary>
		/// One mask per player of the hand: the board's masks of each street it reached, and the
		/// hand values of the player's cards on each street he saw (none for unknown cards).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HandStrengthAnalyzer(Hand hand)
		{
			var board = new Board(hand.Board ?? string.Empty);
			bool allPlayHand = !hand.IsOmaha;
			againstPlayersHandHsMasks = new Dictionary<string, HandHsMask>();
			foreach (PlayerInHand player in hand.Players)
			{
				// A player who folded saw the streets up to the one he folded on.
				Streets? foldStreet = hand.GetAllActions().FirstOrDefault(x => x.Nickname == player.Nickname && x.Type == ActionTypes.Fold)?.Street;
				// Relies on the order of Streets: a fold on the turn keeps flop and turn values,
				// while the river value becomes 0.
				HandValues Value(Streets street) => foldStreet == null || foldStreet.Value >= street ? GetHandValueMask(street, player, board, allPlayHand) : 0;
				againstPlayersHandHsMasks[player.Nickname] = new HandHsMask
				{
					FlopHandValueMask = Value(Streets.Flop),
					TurnHandValueMask = Value(Streets.Turn),
					RiverHandValueMask = Value(Streets.River),
					FlopBoardMask = BoardToMaskConverter.GetFlopMask(board),
					TurnBoardMask = BoardToMaskConverter.GetTurnMask(board),
					RiverBoardMask = BoardToMaskConverter.GetRiverMask(board)
				};
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CaseOpp CheckHandForFilter(HandStrengthProxy hsProxy, string nickname)
		{
			// Indexes directly, so a nickname not in the hand throws KeyNotFoundException, unlike
			// HitsCase.
			return Compare(hsProxy, againstPlayersHandHsMasks[nickname]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HitsCase(HandStrengthProxy hsProxy, string nickname)
		{
			HandHsMask handHsMask;
			if (!againstPlayersHandHsMasks.TryGetValue(nickname, out handHsMask))
			{
				// For an unknown nickname no masks are checked, and the result depends only on
				// whether the expression is non-empty.
				return hsProxy.Exression != string.Empty;
			}
			return HitCase(hsProxy, againstPlayersHandHsMasks[nickname]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private HandValues GetHandValueMask(Streets street, PlayerInHand player, Board board, bool allPlayHand)
		{
			if (!player.IsCardsKnown)
			{
				// A zero mask makes every cell with a hand-value filter fail in HitCase.
				return (HandValues)0uL;
			}
			return HandValueEvaluator.GetHandValueMask(player.PocketCards.Cards, board, street, allPlayHand);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CaseOpp Compare(HandStrengthProxy hsProxy, HandHsMask handMask)
		{
			// Two copies of the expression: caseText receives each cell's Case value, and oppText
			// receives its Opp value.
			string caseText = hsProxy.Exression;
			string oppText = hsProxy.Exression;
			foreach (KeyValuePair<string, HandStrengthCardCell> cell in hsProxy.Cells)
			{
				CaseOpp caseOpp = Compare(cell.Value, handMask);
				caseText = caseText.Replace(cell.Key, caseOpp.Case.ToString());
				// A negated board-hit cell whose Opp is true becomes "False" as a whole, so the
				// negation cannot turn it back to true.
				if (cell.Value.RequiresBoardHit && oppText.Contains("!" + cell.Key) && caseOpp.Opp)
				{
					oppText = oppText.Replace("!" + cell.Key, "False");
				}
				else
				{
					oppText = oppText.Replace(cell.Key, caseOpp.Opp.ToString());
				}
			}
			// Any other negated cell whose Opp is true counts as possible: "!A" with Opp true
			// becomes "!True", then "True".
			oppText = oppText.Replace("!True", "True");
			bool @case = HandStrengthExpressionHelper.Evaluate(caseText);
			// Opp is never false when Case is true.
			bool opp = @case || HandStrengthExpressionHelper.Evaluate(oppText);
			return new CaseOpp
			{
				Case = @case,
				Opp = opp
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HitCase(HandStrengthProxy hsProxy, HandHsMask handMask)
		{
			string expression = hsProxy.Exression;
			if (string.IsNullOrEmpty(expression))
			{
				// An empty filter matches every hand.
				return true;
			}
			// A single cell is returned directly, without building and evaluating an expression
			// string.
			if (hsProxy.IsSingleCellExpression)
			{
				KeyValuePair<string, HandStrengthCardCell> cell = hsProxy.Cells.First();
				return HitCase(cell.Value, handMask);
			}
			using (Dictionary<string, HandStrengthCardCell>.Enumerator enumerator = hsProxy.Cells.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, HandStrengthCardCell> current = enumerator.Current;
					expression = expression.Replace(current.Key, HitCase(current.Value, handMask).ToString());
				}
			}
			return HandStrengthExpressionHelper.Evaluate(expression);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HitCase(HandStrengthCardCell filterCellMask, HandHsMask handMask)
		{
			// A zero filter mask on a street sets no constraint; otherwise at least one bit must
			// be shared. For example, filter 0b0110 against hand 0b0010 passes.
			if (filterCellMask.FlopHandValueMask > 0 && ((ulong)handMask.FlopHandValueMask & (ulong)filterCellMask.FlopHandValueMask) <= 0)
			{
				return false;
			}
			if (filterCellMask.TurnHandValueMask > 0 && ((ulong)handMask.TurnHandValueMask & (ulong)filterCellMask.TurnHandValueMask) <= 0)
			{
				return false;
			}
			if (filterCellMask.RiverHandValueMask > 0 && ((ulong)handMask.RiverHandValueMask & (ulong)filterCellMask.RiverHandValueMask) <= 0)
			{
				return false;
			}
			return CompareBoard(filterCellMask, handMask);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CaseOpp Compare(HandStrengthCardCell filterCellMask, HandHsMask handMask)
		{
			bool @case = HitCase(filterCellMask, handMask);
			bool noHandValueFilter = (ulong)filterCellMask.FlopHandValueMask == 0 && (ulong)filterCellMask.TurnHandValueMask == 0 && (ulong)filterCellMask.RiverHandValueMask == 0;
			// Without a hand-value match, Opp needs the board masks to match and either no
			// hand-value filter or a nonzero flop value mask. A zero flop mask comes, among other
			// cases, from unknown cards or a fold before the flop.
			bool opp = @case || ((noHandValueFilter || (ulong)handMask.FlopHandValueMask > 0) && CompareBoard(filterCellMask, handMask));
			return new CaseOpp
			{
				Case = @case,
				Opp = opp
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CompareBoard(HandStrengthCardCell filterCellMask, HandHsMask handMask)
		{
			// Flop and turn fail only when the filter sets bits there and none overlap. The river
			// passes on overlap or when the filter's river mask is zero.
			if (((ulong)handMask.FlopBoardMask & (ulong)filterCellMask.FlopBoardMask) == 0 && (ulong)filterCellMask.FlopBoardMask != 0)
			{
				return false;
			}
			if (((ulong)handMask.TurnBoardMask & (ulong)filterCellMask.TurnBoardMask) == 0 && (ulong)filterCellMask.TurnBoardMask != 0)
			{
				return false;
			}
			if (((ulong)handMask.RiverBoardMask & (ulong)filterCellMask.RiverBoardMask) > 0)
			{
				return true;
			}
			return filterCellMask.RiverBoardMask == (RiverBoard)0;
		}
	}
}
