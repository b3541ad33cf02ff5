/*
 * Builds a protobuf-serializable summary of one street for hand plotting: pot, board, player count
 * and actions, where each run of consecutive folds collapses into one multi-fold entry holding the
 * individual folds.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public class StreetHandPlotInfo
    {
        [ProtoMember(1)]
        public Streets Street;

        [ProtoMember(2)]
        public double Pot;

        [ProtoMember(3)]
        public double PotInBb;

        [ProtoMember(4)]
        public string Board;

        [ProtoMember(5)]
        public int PlayersCount;

        [ProtoMember(6)]
        public List<IActionHandPlotInfo> Actions;

        public static StreetHandPlotInfo FromStreetData(StreetData streetData)
        {
            // PlayersCount adds all-in players to the active ones; Board stays null when there are
            // no board cards.
            StreetHandPlotInfo info = new StreetHandPlotInfo()
            {
                Street = streetData.Street,
                Pot = streetData.InitialPot,
                PotInBb = streetData.InitialPotInBB,
                PlayersCount = streetData.ActivePlayersCount + streetData.PlayersInAllinCount,
                Board = streetData.BoardCards?.AggregateToStr(x => x.Abbreviation),
                Actions = new List<IActionHandPlotInfo>()
            };

            // foldsCount and foldActions track the current unbroken run of folds.
            int foldsCount = 0;
            List<ActionInHand> foldActions = new List<ActionInHand>();

            foreach (ActionInHand a in streetData.Actions)
            {
                if (a.Type == ActionTypes.Fold)
                {
                    foldsCount++;
                    foldActions.Add(a);
                    continue;
                }

                // A non-fold ends the run, so pending folds are emitted before it. Example: Fold,
                // Fold, Raise, Fold yields a 2-fold entry, Raise, then a 1-fold entry.
                if (foldsCount > 0)
                {
                    info.Actions.Add(new MultipleFoldsActionHandPlotInfo()
                    {
                        FoldsCount = foldsCount,
                        FoldActions = foldActions.Select(x => SingleActionHandPlotInfo.FromActionInHand(x)).ToList()
                    });
                    // ToList has already copied the converted folds, so clearing only resets the
                    // run.
                    foldActions.Clear();
                }

                info.Actions.Add(SingleActionHandPlotInfo.FromActionInHand(a));

                foldsCount = 0;
            }

            // Flushes folds that close the street, which the loop never emits.
            if (foldsCount > 0)
                info.Actions.Add(new MultipleFoldsActionHandPlotInfo()
                {
                    FoldsCount = foldsCount,
                    FoldActions = foldActions.Select(x => SingleActionHandPlotInfo.FromActionInHand(x)).ToList()
                });

            return info;
        }
    }
}
