/*
 * Builds a panel that shows both boards of a run-it-twice hand: a top separator, then a grid whose
 * two rows each pair an upper-cased heading with a cards view. The constructor only stores the
 * info. Populate adds the children and sets the background, and calling it twice adds a second
 * separator and grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class HandPlotRunItTwiceView : StackPanel
    {
        private readonly RunItTwiceHandPlotInfo _runItTwiceHandPlotInfo;

        public HandPlotRunItTwiceView(RunItTwiceHandPlotInfo runItTwiceHandPlotInfo)
        {
            _runItTwiceHandPlotInfo = runItTwiceHandPlotInfo;
        }

        public void Populate()
        {
            Children.Add(new Separator()
            {
                Height = 1,
                Background = "#424242".ToBrush()
            });

            Background = "#2C2C2C".ToBrush();

            Grid grid;

            grid = new Grid()
            {
                Margin = new Thickness(20, 12, 20, 12)
            };

            // The auto column sizes to the wider heading, and the star column takes the remaining
            // width for the cards.
            grid.AddColumn(GridUnitType.Auto);
            grid.AddColumn(GridUnitType.Star);
            grid.AddRow(GridUnitType.Auto);
            grid.AddRow(GridUnitType.Auto);

            Children.Add(grid);

            grid.AddChild(new TextBlock()
                    {
                        Text = Properties.HandPlot.FirstRun.ToUpper()
                    }.WithFontOptions(HandPlotView.TitleFont))
                .AlignLeftCenter()
                .WithMargin(bottom: 12)
                ;

            // Each run's full board is the shared base board joined with that run's own cards.
            grid.AddChild(HandPlotView.CreateCardsView(_runItTwiceHandPlotInfo.BaseBoard + _runItTwiceHandPlotInfo.FirstRunCards), row: 0, column: 1)
                .WithMargin(left: 20, bottom: 12)
                .AlignLeftCenter()
                ;

            // The -20 side margins cancel the grid's 20-unit side margins, so the line spans the
            // panel's full width. Aligned to the bottom of the first row, it separates the two
            // runs.
            grid.AddChild(new Separator()
                    {
                        Height = 1,
                        Background = "#424242".ToBrush()
                    }, 0, 0, 0, 2)
                .WithMargin(left: -20, right: -20)
                .AlignBottom()
                ;

            // The top margin of 12 matches the first row's bottom margin of 12, so both runs sit
            // evenly around the separator.
            grid.AddChild(new TextBlock()
                    {
                        Text = Properties.HandPlot.SecondRun.ToUpper()
                    }.WithFontOptions(HandPlotView.TitleFont), row: 1)
                .WithMargin(top: 12)
                .AlignLeftCenter()
                ;

            grid.AddChild(HandPlotView.CreateCardsView(_runItTwiceHandPlotInfo.BaseBoard + _runItTwiceHandPlotInfo.SecondRunCards), row: 1, column: 1)
                .WithMargin(20, 12)
                .AlignLeftCenter()
                ;
        }
    }
}
