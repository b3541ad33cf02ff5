/*
 * Holds back messages that arrive before their game's StartHand. OnMessageReceived buffers such a
 * message and returns false. A StartHand marks its game as discovered, returns true, and hands out
 * and removes any buffered list, or null if there is none. Later messages for a discovered game
 * return true with no early actions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Hud
{
    public class EarlyActionsManager
    {
        #region Static Fields

        private static Dictionary<long, List<IDynamicMessageData>> gameNumberToEarlyActions = new Dictionary<long, List<IDynamicMessageData>>();
        private static HashSet<long> gamesWithActionsDiscovered = new HashSet<long>();

        #endregion Static Fields

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool OnMessageReceived(IDynamicMessageData data, out List<IDynamicMessageData> earlyActions)
        {
			if (data.Type == DynamicMessageTypes.StartHand)
            {
				gamesWithActionsDiscovered.Add(data.GameNumber);
				if (gameNumberToEarlyActions.TryGetValue(data.GameNumber, out earlyActions))
				{
					gameNumberToEarlyActions.Remove(data.GameNumber);
					return true;
				}
				return true;
			}

			earlyActions = null;
            if (gamesWithActionsDiscovered.Contains(data.GameNumber))
            {
                return true;
            }

			// Buffered messages keep their arrival order in the per-game list until that game's
			// StartHand collects them.
			gameNumberToEarlyActions.AddOrAddToList(data.GameNumber, data);
			return false;
        }

        #endregion Methods
    }
}
