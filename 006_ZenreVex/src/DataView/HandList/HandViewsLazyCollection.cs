using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Infrastructure;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// The hands of a hand list given by their ids; each hand is read from the database when the
    /// list loads it, and a hand no longer there is skipped.
    /// </summary>
    public class HandViewsLazyCollection : LazyObservableCollection<HandIdViewProps, HandViewProps>
    {
        public HandViewsLazyCollection(List<HandIdViewProps> hands, List<HandViewProps> initialValues, SessionAdvanced log) : base(hands, initialValues, log)
        {
        }

        /// <summary>
        /// The hand is shown for the props' player: the nickname given, else the single player of
        /// the key given. (Finding the player by the filter he hit, DetectPlayerBasedOnFilter,
        /// needs the filter engine, which the tree does not hold.)
        /// </summary>
        public override HandViewProps LoadItem(HandIdViewProps props)
        {
            Hand hand = HandsFromDatabaseProvider.GetHand(props.HandId);
            if (hand == null)
                return null;

            string heroname = props.Heroname;
            if (heroname == null && props.PlayerAliasKey.HasValue && !props.PlayerAliasKey.Value.IsAlias)
                heroname = props.PlayerAliasKey.Value.SinglePlayer.Nickname;

            return new HandViewProps
            {
                Hand = hand,
                Heroname = heroname,
                Group = props.Group,
                Context = props.Context
            };
        }
    }
}
