/*
 * Pairs one received hand frame with the actions and possible actions extracted from it.
 */
using System;
using System.Collections.Generic;
using JalriVo;

namespace ZenreVex.Live
{
	public class HandStateFrame
	{
		public HandFrame              HandFrame;
		public List<ILiveAction>      ExtractedActions;
		public PossibleHandActionsSet ExtractedPossibleActions;

		/// <summary>
		/// ExtractedActions has no initializer here, so it must be assigned before this call. Null
		/// actions are rejected.
		/// </summary>
		public void AddExtractedAction(ILiveAction action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			ExtractedActions.Add(action);
		}
	}
}
