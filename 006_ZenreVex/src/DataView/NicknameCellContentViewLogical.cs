/*
 * Shows one statistics cell as plain text: the nickname of the context's player in table stats
 * mode, otherwise the data's alias key title. The text is fixed once in the constructor, and
 * GetRootView sets up the text block and links it back to this logical object.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class NicknameCellContentViewLogical : TextBlockLogical
    {
        private readonly NicknameCellContent cell;
        private readonly StatisticsViewData data;
        private readonly StatisticsViewContext context;

        public NicknameCellContentViewLogical(NicknameCellContent cell, StatisticsViewData data, StatisticsViewContext context)
        {
            this.cell = cell;
            this.data = data;
            this.context = context;
            Text = GetText(context, data);
        }
        
        public override FrameworkElement GetRootView()
        {
            var view = base
                .GetRootView()
                .Cast<TextBlock>();

            view.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            // Block line height stacking with a line height equal to the font size makes every
            // line exactly one font size tall.
            view.LineHeight = view.FontSize;

            RootView = view;
            ManualTreeHelper.SetLogicalView(view, this);
            return view;
        }

        public override string ToString()
        {
            return Text;
        }

        private static string GetText(StatisticsViewContext context, StatisticsViewData data)
        {
            // Either missing condition falls back to the alias title, and Player.Value is read
            // only after HasValue has been checked.
            if (!context.IsTableStatsMode)
                return data.PlayerAliasKeyTitle;
            if (!context.Player.HasValue)
                return data.PlayerAliasKeyTitle;

            var nicknameRoom = context.Player.Value;
            return nicknameRoom.Nickname;
        }
    }
}
