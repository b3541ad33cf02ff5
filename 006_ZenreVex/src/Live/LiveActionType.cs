/*
 * Records an action type that may be known, unknown, or an undecided bet-or-raise, and gives
 * display text for each case.
 */
using ZenreVex.Poker;

namespace ZenreVex.Live
{
	public struct LiveActionType
	{
		public ActionTypes? ActionType;

		public bool IsKnown;
		public bool IsUndefinedAmongBetRaise;

		public bool IsNull => ActionType == null;

		/// <summary>
		/// A default struct leaves IsKnown false; this constructor sets it true even when
		/// actionType is null.
		/// </summary>
		public LiveActionType(ActionTypes? actionType)
		{
			IsKnown = true;
			ActionType = actionType;
			IsUndefinedAmongBetRaise = false;
		}

		public override string ToString()
		{
			// This is checked first, so the bet/raise flag takes precedence over IsKnown.
			if (IsUndefinedAmongBetRaise)
				return "Raise?";
			if (!IsKnown)
				return "Unknown";
			return ActionType?.ToString() ?? "Null";
		}
	}
}
