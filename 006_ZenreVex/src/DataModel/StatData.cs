/*
 * Accumulates one poker statistic as case and opportunity counts, with action-profit totals, a
 * running mean and spread, and optional preflop, postflop, board-group, next-action, bet-sizing
 * and per-hero breakdowns, all serialized through protobuf member numbers. Update folds one
 * checked hand into these counters. AddData merges another instance, either by copying parts this
 * instance lacks or by calling AddData or Increment on the parts both have. Nested parts start
 * null and are created lazily by the Get… accessors, so readers must expect null on any part that
 * was never filled. Cases is only advanced at the end of Update, after the profit statistics have
 * used its previous value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Properties;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public class StatData
	{
		public struct StatDatePreiodicalResult
		{
			public int Days;

			public int Cases;

			public int Opps;

			public ushort LatestDateMask;
		}

		/// <summary>
		/// Cases counts hands where the stat fired and Opportunities counts hands where it could
		/// have; StatValue and StatValueDouble take their ratio.
		/// </summary>
		[ProtoMember(1)]
		public int Cases;

		[ProtoMember(2)]
		public int Opportunities;

		[ProtoMember(3)]
		public PreflopDiagramDataMemoryLight PreflopDiagramData;

		[ProtoMember(4)]
		public PostflopDiagramDataMemoryLight PostflopDiagramData;

		[ProtoMember(5)]
		public int VsHeroCases;

		[ProtoMember(6)]
		public int VsHeroOpps;

		[ProtoMember(8)]
		public List<BoardGroupStatData> BoardStatDatas;

		[ProtoMember(9)]
		public NextActionStatDataSet NextActionsStatDatas;

		[ProtoMember(10)]
		public int WonHandCases;

		[ProtoMember(11)]
		public int WentToSdCases;

		[ProtoMember(12)]
		public int WonHandAtSdCases;

		[ProtoMember(13)]
		public BetSizingDataSet BetSizingDataSet;

		/// <summary>
		/// ActionProfit is the summed profit over cases, ActionProfitAverage its mean per case, and
		/// ActionProfitDispersion the population standard deviation, since both helper formulas end
		/// in a square root.
		/// </summary>
		[ProtoMember(14)]
		public float ActionProfit;

		[ProtoMember(15)]
		public float ActionProfitAverage;

		[ProtoMember(16)]
		public float ActionProfitDispersion;

		[ProtoMember(17)]
		public float AmountWon { get; set; }

		[ProtoMember(18)]
		public List<StatVsHeroData> StatVsHeroDatas;

		/// <summary>
		/// Builds a new StatData from the scalar fields and the results of each nested part's own
		/// Clone; nested parts or lists that are null stay null in the result.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatData Clone()
		{
			StatData statData = new StatData
			{
				Cases = Cases,
				Opportunities = Opportunities,
				PreflopDiagramData = PreflopDiagramData?.Clone(),
				PostflopDiagramData = PostflopDiagramData?.Clone(),
				VsHeroCases = VsHeroCases,
				VsHeroOpps = VsHeroOpps,
				BoardStatDatas = BoardStatDatas?.ToList((BoardGroupStatData x) => x.Clone()),
				NextActionsStatDatas = NextActionsStatDatas?.Clone(),
				WonHandCases = WonHandCases,
				WentToSdCases = WentToSdCases,
				WonHandAtSdCases = WonHandAtSdCases,
				BetSizingDataSet = BetSizingDataSet?.Clone(),
				ActionProfit = ActionProfit,
				ActionProfitAverage = ActionProfitAverage,
				ActionProfitDispersion = ActionProfitDispersion,
				AmountWon = AmountWon,
				StatVsHeroDatas = StatVsHeroDatas?.ToList((StatVsHeroData x) => x.Clone())
			};
			return statData;
		}

		/// <summary>
		/// Merges another instance into this one and returns this. Profit mean and spread are
		/// recombined before Cases is summed, because the combination weights each side by its old
		/// case count. Nested parts missing here are taken as clones of the other side's parts;
		/// parts present on both sides are merged, with per-hero entries matched by HeroId and
		/// board groups by BoardGroupId.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatData AddData(StatData statData)
		{
			ActionProfit += statData.ActionProfit;
			AmountWon += statData.AmountWon;
			// When both sides have zero cases there is nothing to weight, so the old average and
			// spread are kept and a division by zero is avoided.
			if (statData.Cases + Cases != 0)
			{
				// Case-weighted mean, for example 1 case averaging 10 merged with 1 case averaging
				// 20 gives (10·1 + 20·1) / 2 = 15.
				float newAverage = (statData.ActionProfitAverage * statData.Cases + ActionProfitAverage * Cases) / (statData.Cases + Cases);
				// Must run before ActionProfitAverage is overwritten on the next line, since the
				// old average of this side is an input.
				ActionProfitDispersion = CalculateDispersion(ActionProfitDispersion, ActionProfitAverage, Cases, statData.ActionProfitDispersion, statData.ActionProfitAverage, statData.Cases, newAverage);
				ActionProfitAverage = newAverage;
			}
			Cases += statData.Cases;
			Opportunities += statData.Opportunities;
			VsHeroCases += statData.VsHeroCases;
			VsHeroOpps += statData.VsHeroOpps;
			WonHandCases += statData.WonHandCases;
			WentToSdCases += statData.WentToSdCases;
			WonHandAtSdCases += statData.WonHandAtSdCases;
			if (statData.StatVsHeroDatas != null)
			{
				if (StatVsHeroDatas == null)
				{
					StatVsHeroDatas = statData.StatVsHeroDatas.ToList((StatVsHeroData x) => x.Clone());
				}
				else
				{
					foreach (StatVsHeroData item in statData.StatVsHeroDatas)
					{
						// Linear search per incoming entry; an entry for an unseen hero is cloned
						// in, and an existing entry is incremented in place.
						StatVsHeroData statVsHeroData = StatVsHeroDatas.FirstOrDefault((StatVsHeroData x) => x.HeroId == item.HeroId);
						if (statVsHeroData == null)
						{
							StatVsHeroDatas.Add(item.Clone());
						}
						else
						{
							statVsHeroData.Increment(item);
						}
					}
				}
			}
			if (statData.PreflopDiagramData != null)
			{
				if (PreflopDiagramData == null)
				{
					PreflopDiagramData = statData.PreflopDiagramData.Clone();
				}
				else
				{
					PreflopDiagramData.AddData(statData.PreflopDiagramData);
				}
			}
			if (statData.PostflopDiagramData != null)
			{
				if (PostflopDiagramData == null)
				{
					PostflopDiagramData = statData.PostflopDiagramData.Clone();
				}
				else
				{
					PostflopDiagramData.AddData(statData.PostflopDiagramData);
				}
			}
			if (statData.BoardStatDatas != null)
			{
				if (BoardStatDatas == null)
				{
					BoardStatDatas = statData.BoardStatDatas.Select((BoardGroupStatData x) => x.Clone()).ToList();
				}
				else
				{
					foreach (BoardGroupStatData otherBoardStatData in statData.BoardStatDatas)
					{
						BoardGroupStatData boardGroupStatData = BoardStatDatas.FirstOrDefault((BoardGroupStatData x) => x.BoardGroupId == otherBoardStatData.BoardGroupId);
						if (boardGroupStatData == null)
						{
							BoardStatDatas.Add(otherBoardStatData.Clone());
						}
						else
						{
							boardGroupStatData.AddData(otherBoardStatData);
						}
					}
				}
			}
			if (statData.NextActionsStatDatas != null)
			{
				if (NextActionsStatDatas == null)
				{
					NextActionsStatDatas = statData.NextActionsStatDatas.Clone();
				}
				else
				{
					NextActionsStatDatas.AddData(statData.NextActionsStatDatas);
				}
			}
			if (statData.BetSizingDataSet != null)
			{
				if (BetSizingDataSet == null)
				{
					BetSizingDataSet = statData.BetSizingDataSet.Clone();
				}
				else
				{
					BetSizingDataSet.AddData(statData.BetSizingDataSet);
				}
			}
			return this;
		}

		/// <summary>
		/// Adds only the integer counters of another instance, leaving profit statistics and every
		/// nested breakdown untouched.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatData IncrementExpressionsVariables(StatData statData)
		{
			Cases += statData.Cases;
			Opportunities += statData.Opportunities;
			VsHeroCases += statData.VsHeroCases;
			VsHeroOpps += statData.VsHeroOpps;
			WonHandCases += statData.WonHandCases;
			WentToSdCases += statData.WentToSdCases;
			WonHandAtSdCases += statData.WonHandAtSdCases;
			return this;
		}

		/// <summary>
		/// Records one checked hand and returns this. Nothing changes unless the hand was an
		/// opportunity; a case then also adds winnings, profit and showdown counts. The breakdown
		/// updates run only when an action was hit, and ProceedCases runs last so that the running
		/// profit statistics see the case count from before this hand.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatData Update(CheckFilterData checkData, bool insert = true, bool allowDuplicatesInDiagram = false)
		{
			if (!checkData.HitCaseOpp.Opp)
			{
				return this;
			}
			if (checkData.HitCaseOpp.Case)
			{
				AmountWon += (float)checkData.AmountWon;
			}
			if (checkData.HitedAction != null)
			{
				if (checkData.HitCaseOpp.Case)
				{
					ActionProfit += (float)checkData.ActionProfit;
					// A hand whose hit action type is the default value adds to the profit total
					// but not to the mean and spread.
					if (checkData.HitedAction.Type != default(ActionTypes))
					{
						if (Cases == 0)
						{
							// On the first case the mean is seeded from the running ActionProfit
							// total, which was just increased by this hand's profit, and the
							// spread starts at zero.
							ActionProfitAverage = ActionProfit;
							ActionProfitDispersion = 0f;
						}
						else
						{
							// Uses the current Cases as the previous count; this is correct only
							// because ProceedCases increments Cases after this point.
							ActionProfitDispersion = CalculateNewDispersion(ActionProfitDispersion, Cases, checkData.ActionProfit, ActionProfitAverage, out ActionProfitAverage);
						}
					}
				}
				// Preflop hand diagrams need Hold'em, known pocket cards and a non-default hit
				// action type.
				if (checkData.IsPreflopFilter && checkData.Hand.IsTexasHoldem && checkData.PlayerInHand.IsCardsKnown && checkData.HitedActionType != default(ActionTypes))
				{
					bool isLastHerosActionDifferent = checkData.LastHerosActionTypeInFilter.HasValue && checkData.LastHerosActionTypeInFilter.Value != checkData.HitedActionType;
					// The two clauses reduce to: a case, or a differing last hero action when the
					// filter asks for a second diagram. A non-case hand with a differing action is
					// skipped if BuildSecondDiagram is false.
					if ((checkData.HitCaseOpp.Case || isLastHerosActionDifferent) && (checkData.HitCaseOpp.Case || checkData.Filter.BuildSecondDiagram))
					{
						// Keeps sizings that were a case or whose option action type is the
						// default value or Call. The hand is added once per kept id, so two
						// matching ids add it twice, and with none it is added once under id 0.
						IEnumerable<int> preflopBetSizingIds = checkData.BetSizingData.Where((BetSizingCheckData x) => x.Case || x.BetSizingOption.ActionType == default(ActionTypes) || x.BetSizingOption.ActionType == ActionTypes.Call).Select((BetSizingCheckData x) => x.Id);
						if (!preflopBetSizingIds.Any())
						{
							AddPreflopHand(checkData, 0, insert, allowDuplicatesInDiagram);
						}
						else
						{
							foreach (int betSizingId in preflopBetSizingIds)
							{
								AddPreflopHand(checkData, betSizingId, insert, allowDuplicatesInDiagram);
							}
						}
					}
				}
				if (checkData.IsPreflopFilter)
				{
					// The raise stat only counts spots where raising was possible or a raise
					// happened, while the call stat counts every preflop hit.
					if (checkData.HitedAction.IsRaisePossible || checkData.HitedAction.Type == ActionTypes.Raise)
					{
						GetPreflopDiagramData().IncrementRaiseStat(checkData.HitedAction.Type == ActionTypes.Raise, true);
					}
					GetPreflopDiagramData().IncrementCallStat(checkData.HitedAction.Type == ActionTypes.Call, true);
				}
				else if (checkData.HitedGroups != null && checkData.HitCaseOpp.Hit)
				{
					// Postflop hands go into the diagram only when groups were hit; unlike
					// preflop, only sizings that were a case are kept, with id 0 as the fallback.
					IEnumerable<int> postflopBetSizingIds = checkData.BetSizingData.Where((BetSizingCheckData x) => x.Case).Select((BetSizingCheckData x) => x.Id);
					if (!postflopBetSizingIds.Any())
					{
						AddPostflopHand(checkData, 0, insert, allowDuplicatesInDiagram);
					}
					else
					{
						foreach (int hitedGroup in postflopBetSizingIds)
						{
							AddPostflopHand(checkData, hitedGroup, insert, allowDuplicatesInDiagram);
						}
					}
				}
				if (checkData.HitedBoardGroups != null)
				{
					foreach (ushort hitedBoardGroup in checkData.HitedBoardGroups)
					{
						// Each hit board group is found or created by id; its opportunity count
						// always grows here because the method returned early for
						// non-opportunities.
						BoardGroupStatData boardGroupData = GetBoardStatDatas().GetOrCreate((BoardGroupStatData m) => m.BoardGroupId == hitedBoardGroup, new object[] { hitedBoardGroup });
						boardGroupData.Cases += (ushort)(checkData.HitCaseOpp.Case ? 1 : 0);
						boardGroupData.Opportunites += (ushort)(checkData.HitCaseOpp.Opp ? 1 : 0);
						NextHerosActionsStatData nextActionData = boardGroupData.GetNextHerosActionsStatData();
						if (checkData.HitCaseOpp.Case)
						{
							boardGroupData.ActionProfit += checkData.ActionProfit;
						}
						if (checkData.NextHerosActionType.HasValue && checkData.HitCaseOpp.Case)
						{
							// The hero's actual next action is incremented with the second flag
							// true, then each analog action type with it false; Raise is skipped
							// as an analog when raising was not possible.
							nextActionData.Increment(checkData.NextHerosActionType.Value, true, true);
							checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(delegate(ActionTypes x)
							{
								if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
								{
									nextActionData.Increment(x, false, true);
								}
							});
						}
					}
				}
				if (checkData.HitCaseOpp.Case && checkData.HitedActionType != default(ActionTypes))
				{
					NextActionStatDataSet nextActionStatDatas = GetNextActionStatDatas();
					if (checkData.NextHerosActionType.HasValue)
					{
						nextActionStatDatas.Increment(true, checkData.NextHerosActionType.Value, true, true);
						checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(delegate(ActionTypes analogActionType)
						{
							if (analogActionType != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
							{
								nextActionStatDatas.Increment(true, analogActionType, false, true);
							}
						});
					}
					if (checkData.NextVillainsActionType.HasValue)
					{
						// After the hero bet or raised, a villain's next recorded action of Check
						// or Bet is counted as Fold, with Call and Raise as the alternatives,
						// instead of being recorded as it is.
						if ((checkData.HitedAction.Type == ActionTypes.Raise || checkData.HitedAction.Type == ActionTypes.Bet) && (checkData.NextVillainsActionType == ActionTypes.Check || checkData.NextVillainsActionType == ActionTypes.Bet))
						{
							nextActionStatDatas.Increment(false, ActionTypes.Fold, true, true);
							nextActionStatDatas.Increment(false, ActionTypes.Call, false, true);
							nextActionStatDatas.Increment(false, ActionTypes.Raise, false, true);
						}
						else
						{
							nextActionStatDatas.Increment(false, checkData.NextVillainsActionType.Value, true, true);
							checkData.NextVillainsActionType.Value.GetAnalogActionTypes().ForEach(delegate(ActionTypes analogActionType)
							{
								if (analogActionType != ActionTypes.Raise || checkData.NextVillainsAction.IsRaisePossible)
								{
									nextActionStatDatas.Increment(false, analogActionType, false, true);
								}
							});
						}
					}
					else if (checkData.HitedAction.Type != ActionTypes.Call || !checkData.HitedAction.IsAlmostAllin)
					{
						nextActionStatDatas.Increment(false, ActionTypes.Fold, true, true);
						nextActionStatDatas.Increment(false, ActionTypes.Call, false, true);
						nextActionStatDatas.Increment(false, ActionTypes.Raise, false, true);
					}
				}
				// Every bet-sizing entry is forwarded with its own case and opportunity flags,
				// whatever the hand's overall case result.
				if (checkData.BetSizingData.Count > 0)
				{
					foreach (BetSizingCheckData item in checkData.BetSizingData)
					{
						GetOrCreateBetSizingDataSet().Increment(item.Id, item.Case, item.Opp, checkData.HitedActionType, checkData.NextHerosAction, checkData.ActionProfit);
					}
				}
				if (checkData.IsVsHero)
				{
					IncrementVsHero(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp, checkData.HeroId);
				}
			}
			if (checkData.HitCaseOpp.Case)
			{
				// Win and showdown counts are only taken on cases, so WonHandStatValue and
				// WentToSdStatValue use Cases as their denominator.
				WonHandCases += (ushort)(checkData.PlayerInHand.IsWinner ? 1 : 0);
				WentToSdCases += (ushort)(checkData.PlayerInHand.WentToSd ? 1 : 0);
				WonHandAtSdCases += (ushort)((checkData.PlayerInHand.IsWinner && checkData.PlayerInHand.WentToSd) ? 1 : 0);
			}
			ProceedCases(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);
			return this;
		}

		/// <summary>
		/// Collects the hand's pocket cards, database id, vs-hero flag, date hash, raise flag,
		/// profit and villain aggression, and passes them to the preflop diagram under the given
		/// bet-sizing id.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddPreflopHand(CheckFilterData checkData, int betSizingId, bool insert, bool allowDuplicatesInDiagram)
		{
			PreflopDiagramDataMemoryLight preflopDiagramData = GetPreflopDiagramData();
			PocketCardsHoldem pocketCardsHoldem = checkData.PlayerInHand.PocketCardsHoldem;
			int idInDatabase = checkData.Hand.IdInDatabase;
			bool isVsHero = checkData.IsVsHero;
			ushort dateHash = checkData.Hand.DatePlayed.ToDateHash();
			bool isRaise = checkData.HitedActionType == ActionTypes.Raise;
			double actionProfit = checkData.ActionProfit;
			// A null next villain action compares unequal to both values, so it counts as not
			// aggressive.
			bool isVillainAggressive = checkData.NextVillainsActionType == ActionTypes.Raise || checkData.NextVillainsActionType == ActionTypes.Bet;
			preflopDiagramData.AddHand(pocketCardsHoldem, idInDatabase, insert, isVsHero, dateHash, isRaise, betSizingId, actionProfit, isVillainAggressive, checkData.HeroId, allowDuplicatesInDiagram);
		}

		/// <summary>
		/// Postflop counterpart of AddPreflopHand; it passes the hit hand groups and board groups
		/// instead of pocket cards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddPostflopHand(CheckFilterData checkData, int betSizingId, bool insert, bool allowDuplicatesInDiagram)
		{
			PostflopDiagramDataMemoryLight postflopDiagramData = GetPostflopDiagramData();
			int idInDatabase = checkData.Hand.IdInDatabase;
			List<ushort> hitedGroups = checkData.HitedGroups;
			bool isVsHero = checkData.IsVsHero;
			List<ushort> hitedBoardGroups = checkData.HitedBoardGroups;
			ushort dateHash = checkData.Hand.DatePlayed.ToDateHash();
			double actionProfit = checkData.ActionProfit;
			bool isVillainAggressive = checkData.NextVillainsActionType == ActionTypes.Raise || checkData.NextVillainsActionType == ActionTypes.Bet;
			postflopDiagramData.AddHand(idInDatabase, hitedGroups, insert, isVsHero, hitedBoardGroups, dateHash, betSizingId, actionProfit, isVillainAggressive, checkData.HeroId, allowDuplicatesInDiagram);
		}

		/// <summary>
		/// Incremental update of mean and population standard deviation for one new value. With
		/// prevCases 1, mean 10, spread 0 and new value 20: average = (10 + 20) / 2 = 15, shift =
		/// 5, and the result is sqrt((1·(0 + 25) + 25) / 2) = 5. The new average is returned
		/// through the out parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static float CalculateNewDispersion(double prevDispersion, int prevCases, double newData, double oldAverage, out float average)
		{
			average = (float)(1.0 / (prevCases + 1.0) * (oldAverage * prevCases + newData));
			double averageShift = (double)average - oldAverage;
			return (float)Math.Sqrt(1.0 / (double)(prevCases + 1) * ((double)prevCases * (prevDispersion * prevDispersion + averageShift * averageShift) + Math.Pow(newData - (double)average, 2.0)));
		}

		/// <summary>
		/// Pools two groups' means and standard deviations into one standard deviation around
		/// newAverage, using sum of (spread² + mean²)·count minus 2·newAverage·(weighted sum of
		/// means) plus total count·newAverage², divided by total count. With 1 case at mean 10 and
		/// 1 at mean 20, both spread 0, and newAverage 15: (100 + 400 − 900 + 450) / 2 = 25, giving
		/// 5. The caller must ensure the counts do not sum to zero.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static float CalculateDispersion(double prevFirstDispersion, double prevFirstAverage, int prevFirstCases, double prevSecondDispersion, double prevSecondAverage, int prevSecondCases, double newAverage)
		{
			return (float)Math.Sqrt(1.0 / (double)(prevFirstCases + prevSecondCases) * (Math.Pow(prevFirstDispersion, 2.0) * (double)prevFirstCases + Math.Pow(prevFirstAverage, 2.0) * (double)prevFirstCases + Math.Pow(prevSecondDispersion, 2.0) * (double)prevSecondCases + Math.Pow(prevSecondAverage, 2.0) * (double)prevSecondCases - 2.0 * newAverage * ((double)prevFirstCases * prevFirstAverage + (double)prevSecondCases * prevSecondAverage) + (double)(prevFirstCases + prevSecondCases) * Math.Pow(newAverage, 2.0)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateMadeBetStat(byte boardGroupId, int cases, int opps)
		{
			BoardGroupStatData boardGroupData = GetBoardStatDatas().GetOrCreate((BoardGroupStatData x) => x.BoardGroupId == (int)boardGroupId, new object[] { boardGroupId });
			// An update that would push the opportunity count to 32767 or above is dropped
			// entirely, cases included, which keeps the ushort casts below from wrapping.
			if (boardGroupData.Opportunites + opps >= 32767)
			{
				return;
			}
			boardGroupData.Cases += (ushort)cases;
			boardGroupData.Opportunites += (ushort)opps;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProceedCases(bool isCaseOpp, bool isOpp)
		{
			Cases += (isCaseOpp ? 1 : 0);
			Opportunities += (isOpp ? 1 : 0);
		}

		/// <summary>
		/// Adds to the overall vs-hero counters and to the per-hero entry for heroId, creating that
		/// entry on the first hand against that hero.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IncrementVsHero(bool isCaseOpp, bool isOpp, byte heroId)
		{
			VsHeroCases += (ushort)(isCaseOpp ? 1 : 0);
			VsHeroOpps += (ushort)(isOpp ? 1 : 0);
			List<StatVsHeroData> list = VsHeroStats();
			StatVsHeroData statVsHeroData = list.FirstOrDefault((StatVsHeroData x) => x.HeroId == heroId);
			if (statVsHeroData != null)
			{
				statVsHeroData.Increment(isCaseOpp ? 1 : 0, isOpp ? 1 : 0);
			}
			else
			{
				list.Add(new StatVsHeroData
				{
					HeroId = heroId,
					Cases = (isCaseOpp ? 1 : 0),
					Opps = (isOpp ? 1 : 0)
				});
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<StatVsHeroData> VsHeroStats()
		{
			return StatVsHeroDatas ?? (StatVsHeroDatas = new List<StatVsHeroData>());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsEmpty()
		{
			return Cases == 0 && Opportunities == 0;
		}

		/// <summary>
		/// True when neither diagram exists or every existing one reports empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsDiagramDataEmpty()
		{
			if (PreflopDiagramData != null && !PreflopDiagramData.IsEmpty())
			{
				return false;
			}
			return PostflopDiagramData == null || PostflopDiagramData.IsEmpty();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<int> GetUngroupedHands()
		{
			return new List<int>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PreflopDiagramDataMemoryLight GetPreflopDiagramData()
		{
			return PreflopDiagramData ?? (PreflopDiagramData = new PreflopDiagramDataMemoryLight());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PostflopDiagramDataMemoryLight GetPostflopDiagramData()
		{
			return PostflopDiagramData ?? (PostflopDiagramData = new PostflopDiagramDataMemoryLight());
		}

		/// <summary>
		/// Percentage of opportunities that were cases, for example 3 cases over 12 opportunities
		/// gives 25.0; null when there are no opportunities.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public double? StatValueDouble()
		{
			return (double?)((Opportunities > 0) ? new double?((double)Cases / (double)Opportunities * 100.0) : null);
		}

		public StatValue StatValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return StatValueHelper.GetStatValue(Cases, Opportunities);
			}
		}

		public StatValue WonHandStatValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return StatValueHelper.GetStatValue(WonHandCases, Cases);
			}
		}

		public StatValue WentToSdStatValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return StatValueHelper.GetStatValue(WentToSdCases, Cases);
			}
		}

		/// <summary>
		/// Won-at-showdown is measured against showdowns reached, not against all cases.
		/// </summary>
		public StatValue WonAtSdStatValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return StatValueHelper.GetStatValue(WonHandAtSdCases, WentToSdCases);
			}
		}

		public StatValue VsHeroStatValueTotal
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return StatValueHelper.GetStatValue(VsHeroCases, VsHeroOpps);
			}
		}

		/// <summary>
		/// Hero id 0 selects the total across heroes; a hero with no entry, or no per-hero list at
		/// all, gives the value for 0 cases out of 0 opportunities.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatValue VsHeroStatValue(byte heroId)
		{
			if (heroId == 0)
			{
				return VsHeroStatValueTotal;
			}
			return StatVsHeroDatas?.FirstOrDefault((StatVsHeroData x) => x.HeroId == heroId)?.StatValue ?? StatValueHelper.GetStatValue(0, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int AvailableHandsCount()
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<BoardGroupStatData> GetBoardStatDatas()
		{
			return BoardStatDatas ?? (BoardStatDatas = new List<BoardGroupStatData>());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NextActionStatDataSet GetNextActionStatDatas()
		{
			return NextActionsStatDatas ?? (NextActionsStatDatas = new NextActionStatDataSet());
		}

		/// <summary>
		/// Lookup only: unlike GetBoardStatDatas it never creates anything and returns null when
		/// the list or the group is missing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoardGroupStatData GetBoardGroupStatData(int boardGroupId)
		{
			if (BoardStatDatas == null)
			{
				return null;
			}
			return BoardStatDatas.FirstOrDefault((BoardGroupStatData x) => x.BoardGroupId == boardGroupId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BetSizingDataSet GetOrCreateBetSizingDataSet()
		{
			return BetSizingDataSet ?? (BetSizingDataSet = new BetSizingDataSet());
		}

		/// <summary>
		/// Returns null when there is no postflop data or the filter yields no group ids for the
		/// chosen game. Otherwise the proxy built from those groups is given a reference back to
		/// this instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PostflopDiagramDataProxy GetPostlopDiagramDataProxy(Filter filter, bool isOmaha, Func<PostflopCellHandData, bool> handFilter = null, bool toSort = true, bool excludeIfFacedRaiseOrBet = false)
		{
			if (PostflopDiagramData == null)
			{
				return null;
			}
			List<int> list = (isOmaha ? filter.GetPostflopGroupsIdsOmaha() : filter.GetPostflopGroupsIdsHoldem());
			if (list.Count > 0)
			{
				PostflopDiagramDataProxy dataForGroups = PostflopDiagramData.GetDataForGroups(list, handFilter, toSort, excludeIfFacedRaiseOrBet);
				dataForGroups.StatData = this;
				return dataForGroups;
			}
			return null;
		}
	}
}
