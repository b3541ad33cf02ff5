using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public static class WinGraphHelper
    {
        /// <summary>
        /// An amount as the graphs and their summaries show it: the unit's symbol before the
        /// number and the minus sign before both, as "-$12.5"; without a symbol (big blinds, chips)
        /// the number alone.
        /// </summary>
        public static string GetTitle(double amount, string unitAbbreviation)
        {
            var number = Math.Abs(amount).ToString(CultureInfo.InvariantCulture);
            return amount < 0 ? $"-{unitAbbreviation}{number}" : $"{unitAbbreviation}{number}";
        }
    
        /// <summary>
        /// The graph of the hands in date order: the running totals after each hand (at most
        /// maxPointsCount points besides the start at zero, the last hand always among them),
        /// normalized so that X runs from 0 to 1 over the hands and the amounts from 1 (bottom,
        /// the lowest total shown) to 0 (top, the highest), zero always inside. Amounts are in
        /// the options' units; currencies in cents, as WinGraphVector.MaxAmount gives them.
        /// </summary>
        public static WinGraphViewData GetWinGraphViewData(List<ReportHandData> graphPointDatas, WinGraphOptions options, out WinGraphSummary summary, int maxPointsCount)
        {
            var datas = graphPointDatas.OrderBy(x => x.Date).ToList();
            summary = new WinGraphSummary {TimePlayed = HandsFlowHelper.GetTimePlayed(datas.Select(x => x.Date))};

            var step = Math.Max(1, (int) Math.Ceiling(datas.Count / (double) maxPointsCount));
            var totals = new List<KeyValuePair<int, WinGraphVector>> {new KeyValuePair<int, WinGraphVector>(0, new WinGraphVector())};
            var total = new WinGraphVector();
            for (int i = 0; i < datas.Count; i++)
            {
                total += datas[i];
                if ((i + 1) % step == 0 || i == datas.Count - 1)
                    totals.Add(new KeyValuePair<int, WinGraphVector>(i + 1, total));
            }

            var min = Math.Min(0, totals.Min(x => x.Value.MinAmount(options)));
            var max = Math.Max(0, totals.Max(x => x.Value.MaxAmount(options)));
            var height = max > min ? max - min : 1;
            Func<double, double, double> toY = (amount, amountInBB) =>
                (max - (options.AmountUnits == AmountUnits.BigBlind ? amountInBB : WinGraphVector.ToUnits(amount, options.AmountUnits))) / height;

            var points = totals.Select(x => new WinGraphPoint
            {
                X = datas.Count == 0 ? 0 : x.Key / (double) datas.Count,
                AmountWon = toY(x.Value.AmountWon, x.Value.AmountWonInBB),
                AllinEv = toY(x.Value.AllinEV, x.Value.AllinEVInBB),
                AmountWonAtSd = toY(x.Value.AmountWonAtSD, x.Value.AmountWonAtSDInBB),
                AmountWonWithoutSd = toY(x.Value.AmountWonWithoutSD, x.Value.AmountWonWithoutSDInBB)
            }).ToList();

            // Five lines over each axis; the zero amount is the main one.
            var inUnits = options.AmountUnits == AmountUnits.BigBlind || options.AmountUnits == AmountUnits.Chip ? 1.0 : 100.0;
            var horizontalGridLines = Enumerable.Range(0, 5).Select(i => min + height * i / 4).Concat(new[] {0.0}).Distinct()
                .Select(amount => new GraphGridLineData
                {
                    Offset = (max - amount) / height,
                    Title = GetTitle(Math.Round(amount / inUnits, 2), options.AmountUnits.ToAbbreviation()),
                    IsMainAxe = amount == 0
                }).ToList();
            var verticalGridLines = Enumerable.Range(0, 5).Select(i => new GraphGridLineData
            {
                Offset = i / 4.0,
                Title = ((int) Math.Round(datas.Count * i / 4.0)).ToString(CultureInfo.InvariantCulture),
                IsMainAxe = i == 0
            }).ToList();

            return new WinGraphViewData
            {
                WinGraphPoints = points,
                VerticalGridLines = verticalGridLines,
                HorizontalGridLines = horizontalGridLines,
                HandsCount = datas.Count,
                AmountRange = new Range(min, max)
            };
        }
    }
}
