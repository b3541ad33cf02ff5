/*
 * Builds a Hand from a verified LiveHandActions sequence. The hand starts from the start-of-hand
 * data with one preflop StreetData. The actions are then replayed in order: a deal opens a new
 * street, a betting action is appended to the current street, and shown or summary cards are
 * attached to the player in that seat. Only after the full replay is the hand processed, using the
 * registered IRegHelper or RegHelper_EveryoneFish when none is registered.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using JalriVo;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
	public class LiveActionsToHandConverter : ILiveHandActionsConverter, IConverter<LiveHandActions, Hand>
	{
		public Hand Convert(LiveHandActions liveHandActions)
		{
			if(liveHandActions == null)
				throw new ArgumentNullException("liveHandActions");

			liveHandActions.Verify();

			// streetData always refers to the most recently added street, so an action that comes
			// before any deal is recorded on preflop.
			StreetData streetData = null;
			StartHandLive startHand = liveHandActions.StartHandLive;
			Hand hand = Hand.FromStartHandLive(startHand);
			streetData = new StreetData { Street = Streets.Preflop };
			hand.StreetDatas = new System.Collections.Generic.List<StreetData>{streetData};

			// Actions of any other type fall through every branch and are ignored.
			foreach(ILiveAction liveAction in liveHandActions.Actions)
			{
				if (liveAction is DealLive)
				{
					DealLive dealLive = (DealLive) liveAction;
					streetData = new StreetData
					             {
						             Street = dealLive.Street.ToStreets(),
						             StreetBoardCards = CardExtentions.ReadCards(dealLive.StreetCards)
					             };

					hand.StreetDatas.Add(streetData);
				}
				else if (liveAction is JalriVo.ActionLive)
				{
					JalriVo.ActionLive actionLive = (JalriVo.ActionLive) liveAction;
					// A missing type aborts the whole conversion rather than being skipped.
					if(!actionLive.Type.HasValue)
						throw new InvalidOperationException("Action should have type defined");
					
					// A null amount is stored as 0, and the nickname is resolved from the seat
					// number through the start-of-hand data.
					streetData.Actions.Add(new ActionInHand
					                       {
						                       Type = actionLive.Type.Value.ToActionTypes(),
						                       Amount = actionLive.Amount ?? 0,
						                       Nickname = startHand.GetNickname(actionLive.SeatNmb),
											   Street = streetData.Street,
					                       });
				}
				else if (liveAction is ShowedCardsLive)
				{
					ShowedCardsLive showedCards = (ShowedCardsLive) liveAction;
					hand.GetPlayer(showedCards.SeatNmb).PocketCards = showedCards.PoketCards.TryParsePocketCards();
				}
				else if (liveAction is SummaryLive)
				{
					SummaryLive summary = (SummaryLive) liveAction;
					foreach (SummaryPlayerInfoLive summaryPlayerInfo in summary.SummaryPlayerInfos)
					{
						PlayerInHand player = hand.GetPlayer(summaryPlayerInfo.SeatNmb);
						// A summary entry without shown cards leaves the player's cards untouched,
						// so cards set earlier by a ShowedCardsLive survive.
						if (summaryPlayerInfo.ShownCards != null)
							player.PocketCards = summaryPlayerInfo.ShownCards.TryParsePocketCards();
					}
				}
			}
			
			hand.Process(Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish());

			return hand;
		}
	}
}
