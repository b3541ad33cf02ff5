/*
 * Keeps every received hand frame in arrival order, each wrapped in a new HandStateFrame, and
 * tracks the latest frame and the one before it.
 */
using System.Collections.Generic;

namespace ZenreVex.Live
{
	public class HandStateFramesSet
	{
		public List<HandStateFrame> Frames = new List<HandStateFrame>();

		public HandStateFrame PreviousFrame { get; private set; }
		public HandStateFrame CurrentFrame  { get; private set; }

		public HandStateFrame HandleReceivedFrame(HandFrame handFrame)
		{
			if (handFrame == null)
				throw new System.ArgumentNullException(nameof(handFrame));

			// Moved before CurrentFrame is replaced, so PreviousFrame stays null after the first
			// frame.
			PreviousFrame = CurrentFrame;

			CurrentFrame = new HandStateFrame
						   {
							   HandFrame = handFrame
						   };
			Frames.Add(CurrentFrame);
			return CurrentFrame;
		}
	}
}
