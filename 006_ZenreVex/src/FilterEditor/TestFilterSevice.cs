using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using MaterialDalronexDesign;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Lets the user check a filter being edited: runs it over the stored hands through the
    /// statistics' filter engine (HandFilterChecker) and shows the cases and opportunities it
    /// finds, hand by hand.
    /// </summary>
    public static class TestFilterSevice
    {
        /// <summary>
        /// A player's opportunity of the filter in a stored hand, a case or not, and the action
        /// it rests on.
        /// </summary>
        public class Hit
        {
            public long GameNumber;
            public string Nickname;
            public bool IsCase;
            public ActionInHand Action;

            public override string ToString() => $"{(IsCase ? "+" : " ")} #{GameNumber} {Nickname}{(Action == null ? null : " (" + Action.Type + ")")}";
        }

        public class TestResult
        {
            public int HandsCount;
            public List<Hit> Hits = new List<Hit>();

            public int Cases => Hits.Count(x => x.IsCase);

            public override string ToString()
            {
                return $"{Cases}/{Hits.Count} ({(Hits.Count == 0 ? 0 : System.Math.Round(Cases * 100.0 / Hits.Count))}%), {HandsCount} {Properties.Common.Hands}";
            }
        }

        /// <summary>
        /// The filter over every player of every stored hand.
        /// </summary>
        public static TestResult Run(Filter filter)
        {
            var result = new TestResult();
            var proxy = new FilterCheckProxy { BaseFilter = filter };
            foreach (Hand hand in HandFilterChecker.StoredHands())
            {
                result.HandsCount++;
                var checker = new HandFilterChecker(hand, new ActionHitsRanges());
                foreach (PlayerInHand player in hand.Players)
                {
                    CheckFilterData data = checker.Check(proxy, player);
                    if (data.HitCaseOpp.Opp)
                        result.Hits.Add(new Hit { GameNumber = hand.GameNumber, Nickname = player.Nickname, IsCase = data.HitCaseOpp.Case, Action = data.HitedAction });
                }
            }

            return result;
        }

        /// <summary>
        /// A window that shows the result once the hands are checked, away from the window's thread.
        /// </summary>
        public static void ShowTest(Filter filter)
        {
            if (filter == null)
                return;
            var text = new TextBlock { Text = filter.Name + "...", Margin = new System.Windows.Thickness(10) };
            var hits = new ListBox();
            DockPanel.SetDock(text, Dock.Top);
            new MaterialWindow { Title = filter.Name, Width = 400, Height = 500, Content = new DockPanel { Children = { text, hits } } }.Show();
            Task.Run(() => Run(filter)).ContinueWith(task =>
            {
                text.Text = task.IsFaulted ? task.Exception?.GetBaseException().Message : task.Result.ToString();
                if (!task.IsFaulted)
                    hits.ItemsSource = task.Result.Hits;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
