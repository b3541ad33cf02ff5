/*
 * Builds a hand plot as a WPF grid and rebuilds it from scratch whenever the layout or the
 * highlighted player changes. Each rebuild clears children, rows and columns, then fills the grid
 * for the layout that HandPlotOptions selects. The same options object, together with this view,
 * is handed to each newly created header, street and showdown view, so every section is rebuilt
 * with its current values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public partial class HandPlotView : Grid, IHandPlotViewStateObserver
    {
        /// <summary>
        /// These static fonts are shared by every HandPlotView and are assigned once in the static
        /// constructor.
        /// </summary>
        public static FontOptions TextFont;
        public static FontOptions SecondaryTextFont;
        public static FontOptions CaptionFont;
        public static FontOptions HighlightedTextFont;
        public static FontOptions HighlitedNicknameFont;
        public static FontOptions WonTextFont;
        public static FontOptions LostTextFont;
        public static FontOptions TitleFont;
        public static FontOptions ButtonsFont;
        
        /// <summary>
        /// The options object is changed in place (layout and highlighted player) and never
        /// replaced.
        /// </summary>
        private readonly HandPlotInfo HandPlotInfo;
        private readonly HandPlotOptions HandPlotOptions;

        private HandPlotHeaderView Header;
        
        public bool IsExpandedView = false;
        /// <summary>
        /// Rows and columns are cleared along with children because the collapsed builder appends
        /// rows and places each section in the last one, so leftover rows would push every section
        /// down.
        /// </summary>
        private void PopulateView()
        {
            Children.Clear();
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            
            if (HandPlotOptions.IsExpandedView)
            {
                Populate();
            }
            else
            {
                PopuplateCollapsedView();
            }
        }
        
        /// <summary>
        /// Colors in #AARRGGBB form carry opacity in their first two hex digits, so #50FFFFFF is a
        /// translucent white.
        /// </summary>
        static HandPlotView()
        {
            TextFont = new FontOptions("white", 16);
            SecondaryTextFont = new FontOptions("#50FFFFFF", 16);
            CaptionFont = new FontOptions("#656565", 14);
            HighlightedTextFont = new FontOptions("#31c95a", 16);
            HighlitedNicknameFont = new FontOptions("#31c95a", 16) {IsUnderlined = true, UnderlineOffset = 3, UnderlineOpacity = 0.3};
            WonTextFont = new FontOptions("#31c95a", 14);
            LostTextFont = new FontOptions("#ff1616", 14);
            TitleFont = new FontOptions("white", 18) { IsBold = true };
            ButtonsFont = new FontOptions("#80FFFFFF", 14);
        }

        /// <summary>
        /// The collapsed layout is stored in the options before the rebuild, so a later
        /// PopulateView, such as after a highlight, stays collapsed.
        /// </summary>
        public void SwitchToCollapsedView()
        {
            HandPlotOptions.IsExpandedView = false;
            Children.Clear();
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            PopuplateCollapsedView();
        }
        
        /// <summary>
        /// Sections stack top to bottom in call order: header, one row per street, an optional
        /// run-it-twice row, showdown, then the button row. Each section is added to the grid
        /// before its Populate call.
        /// </summary>
        public void PopuplateCollapsedView()
        {
            this.AddRowsAutoHeight(3);
            
            Header = new HandPlotHeaderView(HandPlotInfo, HandPlotOptions, this);
            this.AddChild(Header, 0, 0).WithMargin(20, 20, 20, 20);
            Header.Populate();
            
            foreach (var streetHandPlotInfo in HandPlotInfo.StreetInfos)
            {
                this.AddRowAutoHeight();
                HandPlotStreetView handPlotStreetView = new HandPlotStreetView(streetHandPlotInfo, HandPlotOptions, HandPlotInfo, this);
                // Each new auto row becomes the last row, and RowDefinitions.Count - 1 places the
                // section in it.
                this.AddChild(handPlotStreetView, 0, RowDefinitions.Count - 1);
                handPlotStreetView.Populate();
            }

            if (HandPlotInfo.IsRunItTwice)
            {
                this.AddRowAutoHeight();
                HandPlotRunItTwiceView runItTwiceView = new HandPlotRunItTwiceView(HandPlotInfo.RunItTwiceInfo);
                this.AddChild(runItTwiceView, 0, RowDefinitions.Count - 1);
                runItTwiceView.Populate();
            }

            HandPlotShowdownView showdownView = new HandPlotShowdownView(HandPlotInfo, HandPlotOptions, this).WithMargin(20, 20, 20, 20);
            this.AddRowAutoHeight();
            this.AddChild(showdownView, 0, RowDefinitions.Count - 1);
            showdownView.Populate();

            this.AddRowAutoHeight();

            var bottomGrid = new Grid().WithMargin(20, 0, 20, 20);
            this.AddChild(bottomGrid, 0, RowDefinitions.Count - 1);
            // The two content-sized columns hold the link and copy buttons, and the star column
            // gives the text button the remaining width.
            bottomGrid.AddColumn(GridUnitType.Auto);
            bottomGrid.AddColumn(GridUnitType.Auto);
            bottomGrid.AddColumn(GridUnitType.Star);
            
            bottomGrid.AddChild(new HandPlotLinkButton(HandPlotInfo), 0, 0);
            bottomGrid.AddChild(new HandPlotCopyButton(HandPlotInfo), 1).WithMargin(8, 0, 0, 0);
            bottomGrid.AddChild(new HandPlotTextButton(HandPlotInfo), 2).WithMargin(8, 0, 0, 0);
        }
        
        public void SwitchToExpandedView()
        {
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            Children.Clear();
            Populate();
        }
        
        public static FrameworkElement CreateCardsView(string cards)
        {
            return CreateCardsView(cards.GetCards());
        }
        
        /// <summary>
        /// With three cards the left margins are 0, 5 and 5. An empty list gives an empty panel,
        /// because the margin lambda, and with it the call to First, never runs.
        /// </summary>
        public static FrameworkElement CreateCardsView(List<Card> cards)
        {
            return new StackPanel {Orientation = Orientation.Horizontal}.WithChildren(cards.Select(x => new CardView(x){CardWidth = 22}.WithMargin(x == cards.First() ? 0 : 5, 0, 0, 0)).ToArray());
        }

        /// <summary>
        /// The whole grid is rebuilt in the current layout so every section is recreated with the
        /// new highlighted player.
        /// </summary>
        public void OnPlayerHighlighted(string nickname)
        {
            HandPlotOptions.HighlightedPlayer = nickname;
            PopulateView();
        }
    }
}
