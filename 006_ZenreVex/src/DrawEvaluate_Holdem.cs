/*
 * Classifies a Hold'em hero's flush and straight draws against a flop or turn board. Evaluate sets
 * the flush flags by comparing suit strings, then builds four-rank sets from the hero's ranks plus
 * part of the board and passes each set to GetEvaluate_Hero_WithBoard. That method calls
 * GetStraightOuts and repeats the check with aces read as 1. GetStraightOuts returns 2 for an
 * open-ended draw, 1 for a gutshot along with its out rank, and 0 otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;


namespace ZenreVex
{
    public class DrawEvaluate_Holdem : IDrawEvaluate
    {
        /// <summary>
        /// The constructor stores the caller's lists as passed, without copying them, so changes
        /// the caller makes before Evaluate runs are seen.
        /// </summary>
        List<Card> heroCards;
        List<Card> boardCards;

        public DrawEvaluate_Holdem(List<Card> heroCards, List<Card> boardCards)
        {
            this.heroCards = heroCards;
            this.boardCards = boardCards;
        }

        public DrawEvaluationResult Evaluate()
        {
            DrawEvaluationResult result = new DrawEvaluationResult();

            // A full board returns the default result, with every flag false and GutshotOut 0.
            if (boardCards.Count >= 5) // на ривере дро уже нет
                return result;

            string boardSuits = boardCards.GetSuitStr();
            string heroSuits = heroCards.GetSuitStr();

            // For suited hole cards only that one suit is counted: two board cards of it make a
            // flush draw, and one makes a backdoor.
            if (heroCards.IsSuit())
            {
                int contains = boardSuits.CountOf(heroSuits.First());
                if (contains == 2)
                    result.FlushDraw = true;
                else if (contains == 1)
                    result.Backdoor = true;

                result.AhighInFDro = heroCards.SingleOrDefault(c => c.Rank == 14) != null;
            }
            else
            {
                // Unsuited hole cards need three board cards of one hero suit, and the ace flag
                // then looks only for the ace of that suit.
                foreach (var heroSuit in heroSuits)
                {
                    if (boardSuits.CountOf(heroSuit) == 3)
                    {
                        result.FlushDraw = true;
                        result.AhighInFDro = heroCards.SingleOrDefault(c => c.Rank == 14 && c.Suit.ToAbbreviation().Equals(heroSuit.ToString())) != null;
                    }
                }
            }

            var heroValues = heroCards.Select(card => card.Rank).ToList();
            var boardValues = boardCards.Select(card => card.Rank).ToList();

            // Ranks held by both hero and board; Intersect also drops repeats.
            var intersection = boardValues.Intersect(heroValues).ToList();

            // With two shared ranks, or a pocket pair that hits the board, straight draws are
            // skipped and only the flush flags are returned.
            if (intersection.Count >= 2 || (heroCards.IsPair() && intersection.Count == 1))
                return result;

            // Both hole cards are used together only when no rank is shared. Union drops repeated
            // ranks, so a set that repeats a rank ends up with fewer than four values, and
            // GetStraightOuts rejects it.
            if (intersection.Count == 0)
            {
                int gutshot = 0;

                foreach (var combo in boardValues.GetCombo2())
                {
                    var twoHeroCards = combo.Union(heroValues).ToList();
                    var drawright = GetEvaluate_Hero_WithBoard(twoHeroCards);

                    if (drawright.StraightDraw)
                    {
                        result.StraightDraw = true; // если хотя бы одна из комбинаций стрит дро
                        result.Gutshot = false;
                        return result;
                    }

                    if (drawright.Gutshot)
                    {
                        // The first gutshot out is remembered. A second, different out rank means
                        // two ranks complete a straight, so it is reported as a straight draw.
                        if (gutshot == 0 || gutshot == drawright.GutshotOut)
                        {
                            gutshot = drawright.GutshotOut;
                        }
                        else
                        {
                            result.StraightDraw = true; // квадовый гатшот
                            return result;
                        }
                    }
                }

                if (gutshot != 0)
                    result.Gutshot = true;
            }

            int heroGutshot = 0;

            // Each hero rank that is not on the board is tried alone with each item from
            // GetCombo3. Unlike the two-card pass, a straight draw here does not return early, so
            // a later gutshot can set Gutshot back to true. heroGutshot is shared by both hero
            // ranks, so outs found by different hole cards are compared with each other.
            foreach (var heroValue in heroValues.Where(card => !intersection.Contains(card)))
            {
                foreach (var boardCombo in boardValues.GetCombo3())
                {
                    var oneHeroCard = boardCombo.Union(new List<int> { heroValue }).ToList();
                    var drawright = GetEvaluate_Hero_WithBoard(oneHeroCard);

                    if (drawright.StraightDraw)
                    {
                        result.StraightDraw = true;
                        result.Gutshot = false;
                    }

                    if (!drawright.Gutshot)
                        continue;

                    if (heroGutshot == 0 || heroGutshot == drawright.GutshotOut)
                    {
                        heroGutshot = drawright.GutshotOut;
                    }
                    else
                    {
                        result.StraightDraw = true; // квадовый гатшот
                        return result;
                    }
                }

                if (heroGutshot != 0)
                    result.Gutshot = true;
            }

            return result;
        }

        private DrawEvaluationResult GetEvaluate_Hero_WithBoard(List<int> values)
        {
            DrawEvaluationResult result = new DrawEvaluationResult();

            int gutshotOut;
            int outs = GetStraightOuts(values, out gutshotOut);
            // Two outs means an open-ended draw, and one means a single completing rank.
            if (outs == 2)
            {
                result.StraightDraw = true;
                result.Gutshot = false;
            }
            if (outs == 1)
            {
                result.Gutshot = true;
                result.GutshotOut = gutshotOut;
            }

            // Эйс может быть старшим и младшим
            if (values.Contains(14))
            {
                // Works on a copy with every ace replaced by 1 so wheel draws are found. The copy
                // holds no 14, so the recursion goes only one level deep.
                var onlyHeroValues = values.ToList();
                onlyHeroValues.RemoveAll(el => el == 14);

                onlyHeroValues.Add(1);
                DrawEvaluationResult drawright = GetEvaluate_Hero_WithBoard(onlyHeroValues);

                // A low-ace straight draw replaces the whole result with a fresh one that holds
                // only StraightDraw.
                if (drawright.StraightDraw)
                    return new DrawEvaluationResult { StraightDraw = true };

                if (drawright.Gutshot)
                {
                    result.Gutshot = true;
                    result.GutshotOut = gutshotOut;
                }
            }

            return result;
        }

        public static int GetStraightOuts(List<int> values, out int gutShoutOut)
        {
            gutShoutOut = 0;

            // Only exactly four distinct ranks are scored; anything else returns 0 with an out of
            // 0.
            if (values.IsDistinct() == false || values.Count != 4)
                return 0;

            int minValue = 0, maxValue = 0;
            values.GetMinMax(ref minValue, ref maxValue);

            // Four consecutive distinct ranks: open-ended unless the run touches an ace end. With
            // A-2-3-4 (held as 1) or J-Q-K-A only one end extends, so it is a gutshot whose out is
            // the rank at the open end, 10 or 5.
            if (values.IsInARowForDistinct()) // 2345, 3456, 5678 etc.
            {
                if (maxValue != 14 && minValue != 1) // не Ace-low и не Ace-hight
                    return 2; // OESD

                gutShoutOut = maxValue == 14 ? 10 : 5;

                return 1; // A234, JQKA
            }

            // The loop tries each absent rank from one below the minimum up to the maximum, kept
            // within 1 to 14. For example, ranks 5, 6, 8 and 9 try 4 and 7. When the minimum is 1
            // the start is 0, so the loop does not run. Each hit counts one out and records that
            // rank.
            int outs = 0;
            // проверяем можно ли добавить значение в начало, если можно, то есть вероятность что это стрит аутит
            for (int i = minValue - 1; i <= maxValue && i < 15 && i > 0; i++)
            {
                if (values.Contains(i))
                    continue;

                // The candidate is appended and then removed, so the caller's list is unchanged
                // after each try.
                values.Add(i);

                if (values.IsInARowForDistinct()) // нашли комбинацию которая будет в стрите
                {
                    outs++;
                    gutShoutOut = i;
                }
                values.RemoveAt(values.Count - 1); // уберем последнее значение которое добавляли
            }

            // When no out is found and an ace sits with low cards, the ace is read as low. If all
            // four values come from A, 2, 3, 4 and 5, the one rank of that set that is missing is
            // the out.
            if (outs == 0 && maxValue == 14 && minValue <= 5) // с Эйсом по границе диапазона
            {
                // если все карты лежат в диапазоне A, 2, 3, 4, 5 то это гатшот к стриту через A
                if (values.All(x => new[] { 14, 2, 3, 4, 5 }.Contains(x)))
                {
                    gutShoutOut = new[] { 14, 2, 3, 4, 5 }.FirstOrDefault(x => !values.Contains(x)); // should be 2 - 5
                    return 1;  // Gutshot
                }

                return 0;
            }

            return outs;
        }
    }
}
