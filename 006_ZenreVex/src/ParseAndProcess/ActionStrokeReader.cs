/*
 * Wraps the reading of one player's action line. The constructor pairs the player with a
 * StringReader and starts an ActionParsedData carrying that player's nickname. ReadActionType then
 * takes the next word to set the action kind and returns the same instance, so calls can be
 * chained.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class ActionStrokeReader
    {
        public ActionStrokeReader(PlayerParsedData player, StringReader reader)
        {
            Player = player;
            _reader = reader;
            Action = new ActionParsedData { Nickname = player.Nickname };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionStrokeReader ReadActionType()
        {
            // Matching is exact and case-sensitive, and both word forms map to one type, e.g.
            // "raise" and "raises" both give Raise. Any other word, such as "Raises", leaves
            // Action.Type as it was.
            switch (Reader.ReadWord())
            {
                case "check":
                case "checks":
                    Action.Type = ActionTypes.Check;
                    break;
                case "raise":
                case "raises":
                    Action.Type = ActionTypes.Raise;
                    break;
                case "call":
                case "calls":
                    Action.Type = ActionTypes.Call;
                    break;
                case "fold":
                case "folds":
                    Action.Type = ActionTypes.Fold;
                    break;
                case "bet":
                case "bets":
                    Action.Type = ActionTypes.Bet;
                    break;
            }

            return this;
        }

        #region Properties and private members

        public readonly PlayerParsedData Player;
        private readonly StringReader _reader;
        public StringReader Reader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _reader; }
        }
        /// <summary>
        /// This is a public mutable field, so callers read the built result here after the Read
        /// calls.
        /// </summary>
        public ActionParsedData Action;

        #endregion 
    }
}
