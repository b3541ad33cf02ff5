using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Common;
using NCalc;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.Model
{
    /// <summary>
    /// Evaluates the expression of an expression stat or badge, as the settings verify it (NCalc):
    /// each [Name] is the stat of the filter of that name, in percent of its opportunities (NaN
    /// when it has none, so the cell shows "--"; a division by a zero stat gives infinity).
    /// </summary>
    public static class StatisticalExpressionEngine
    {
        private static readonly Regex StatNameRegex = new Regex(@"\[([^\]]+)\]");

        /// <summary>
        /// The value, or null when the expression does not parse or names a filter that does not
        /// exist.
        /// </summary>
        public static object TryEvaluate(this StatisticalExpression expression, GameTypeStatData gameTypeStatData)
        {
            try
            {
                var filters = Workflow.Get<Repository<Filter>>().ListObjectsThreadSafe;
                var ncalcExpression = new Expression(expression?.Value ?? "", EvaluateOptions.NoCache);
                ncalcExpression.EvaluateParameter += (name, args) =>
                {
                    var statData = gameTypeStatData.GetStatData(filters.First(x => x.Name == name).Id);
                    args.Result = statData == null ? double.NaN : statData.Cases * 100.0 / statData.Opportunities;
                };
                return ncalcExpression.Evaluate();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool DependsOnBoard(this ExpressionStat expressionStat)
        {
            return GetFilters(expressionStat).Any(x => x.DependsOnBoard());
        }

        public static bool DependsOnHoleCardsPs(this ExpressionStat expressionStat)
        {
            return GetFilters(expressionStat).Any(x => x.DependsOnHoleCardsPs());
        }

        /// <summary>
        /// The filters the expression names, whose stats it is evaluated over.
        /// </summary>
        public static IEnumerable<Filter> GetFilters(this ExpressionStat expressionStat)
        {
            var names = new HashSet<string>(StatNameRegex.Matches(expressionStat.Expression?.Value ?? "").Cast<Match>().Select(x => x.Groups[1].Value));
            return Workflow.Get<Repository<Filter>>().ListObjectsThreadSafe.Where(x => names.Contains(x.Name));
        }
    }
}
