/*
 * Stack size stats shown as text cells: the base class reads the player's dynamic stack in big
 * blinds, floors it at zero and formats it, and two subclasses swap in effective stack values.
 * GetStatValueString calls the virtual GetValue, so each subclass changes the shown number just by
 * overriding it. Missing data shows as "--".
 */
using System;
using System.Globalization;
using Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class EffStacksizeViewLogical : StacksizeViewLogical
    {
        public EffStacksizeViewLogical(
            SystemStatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context) : 
            base(statCellContent, data, context) { }

        public override double? GetValue(StatisticsViewData data, StatisticsViewContext context)
        {
            return data.PlayerInHand?.EffStacksizeInBBDynamic;
        }

        public override string StatName => "Effective stack size in big blinds";
    }

    public class EffStacksizeVsHeroViewLogical : StacksizeViewLogical
    {
        public EffStacksizeVsHeroViewLogical(
            SystemStatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context) : 
            base(statCellContent, data, context) { }

        public override double? GetValue(StatisticsViewData data, StatisticsViewContext context)
        {
            return data.PlayerInHand?.EffStacksizeVsHeroInBBDynamic;
        }

        public override string GetStatValueString(StatisticsViewData data, StatisticsViewContext context)
        {
            // Shows "--" when there is no player or no value, and also for the hero's own cell.
            if (data.PlayerInHand == null || !data.PlayerInHand.EffStacksizeVsHeroInBBDynamic.HasValue)
                return "--";

            if (data.PlayerInHand.IsHero)
                return "--";

            return base.GetStatValueString(data, context);
        }

        public override string StatName => "Effective stack size vs. Hero's stack in big blinds";
    }

    public class StacksizeViewLogical : SystemStatViewLogical
    {
        /// <summary>
        /// Cell settings and context kept so UpdatePlayerInHand can re-run Update.
        /// </summary>
        private readonly SystemStatCellContent m_statCellContent;

        private readonly StatisticsViewContext m_context;

        public StacksizeViewLogical(
            SystemStatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            m_statCellContent = statCellContent;
            m_context = context;
        }

        /// <summary>
        /// Rebuilds Data around the new player while keeping the alias key, so Update must have set
        /// Data first; RequiresUpdate turns true only when the displayed text changed.
        /// </summary>
        private void UpdatePlayerInHand(PlayerInHand playerInHand)
        {
            var state = StatValueString;

            Data = new StatisticsViewData()
            {
                PlayerInHand = playerInHand,
                PlayerAliasKey = Data.PlayerAliasKey
            };

            Update(m_statCellContent, Data, m_context);

            RequiresUpdate = state != StatValueString;
        }

        public override double? GetValue(StatisticsViewData data, StatisticsViewContext context)
        {
            if (data.PlayerInHand == null)
                return null;

            // Negative stacks display as 0.
            return Math.Max(0, data.PlayerInHand.StacksizeInBBDynamic);
        }

        public override string GetStatValueString(StatisticsViewData data, StatisticsViewContext context)
        {
            var x = GetValue(data, context);

            if (!x.HasValue)
                return "--";

            // Clamped again because the subclass GetValue overrides do not floor at zero.
            x = Math.Max(0, x.Value);

            // Values above 10 go to Rounded with 0, others with 1, so 12.34 and 7.26 get different
            // precision.
            var r = x > 10 ? x.HasValue 
                ? x.Value.Rounded(0) 
                : x.Value.Rounded(1) : 
                x.Value.Rounded(1);

            // Invariant culture keeps a dot as the decimal separator whatever the user's locale.
            return r.ToString(CultureInfo.InvariantCulture);
        }

        public override string StatName => "Stack size in big blinds";
    }
}
