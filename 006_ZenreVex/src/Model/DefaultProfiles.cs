using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// The profiles a fresh install starts with, named "default" as the default game types
    /// (ConfigGameTypes.Default) name theirs: the HUD shows each seat's hands, VPIP and PFR, the
    /// popup one stat page of the same stats. ModelModule makes them once, when the profile
    /// folders hold none.
    /// </summary>
    public static class DefaultProfiles
    {
        public const string Name = "default";

        /// <summary> Called or raised preflop; an opportunity at every preflop action. </summary>
        public static StatBuilder Vpip => Filter.Create("VPIP").PlayerCalls.Or.PlayerRaises;

        /// <summary> Raised preflop; an opportunity where a raise was possible. </summary>
        public static StatBuilder Pfr => Filter.Create("PFR").PlayerRaises;

        /// <summary>
        /// The filters, the HUD and the popup profile as base objects, each saved in its folder as
        /// the editors save them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Create()
        {
            Filter vpip = Vpip.Change(x => x.IsBase = true).Build();
            Filter pfr = Pfr.Change(x => x.IsBase = true).Build();
            new HudProfile { Id = IdHelper.GenerateUniqueId(), Name = Name, IsBase = true, Popup = Page(new StatsTable(3, 1, Values(0, vpip, pfr))) }.SaveEntity();
            var titles = new[] { Properties.Common.Hands, vpip.Name, pfr.Name }.Select((x, i) => new StatsTableCell(i, 0, new TextCellContent(x)));
            new PopupProfile(Page(new StatsTable(3, 2, titles.Concat(Values(1, vpip, pfr))))) { Id = IdHelper.GenerateUniqueId(), Name = Name, IsBase = true }.SaveEntity();
        }

        private static Popup Page(StatsTable table)
        {
            return new Popup(new StatPage { Title = Name, StatPageItems = { new StatPageItem { Content = table, Bounds = new Rect(0, 0, double.NaN, double.NaN) } } });
        }

        /// <summary> The player's hands (a hands counter without a filter), VPIP and PFR. </summary>
        private static StatsTableCell[] Values(int row, Filter vpip, Filter pfr)
        {
            return new[]
            {
                new StatsTableCell(0, row, new HandsCounterCellContent()),
                new StatsTableCell(1, row, new StatCellContent<Filter>(vpip)),
                new StatsTableCell(2, row, new StatCellContent<Filter>(pfr))
            };
        }
    }
}
