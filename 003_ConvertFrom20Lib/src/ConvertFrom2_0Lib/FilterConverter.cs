/*
 * Converts saved filters from an older model into the current Filter model and writes them back to
 * disk. ConvertFilters drives the run: it gathers tree-marker files, has each old ".filter" object
 * loaded with the old protobuf model, passes it through ConvertFilter, saves the result into a
 * folder chosen from its marker, and finally deletes the marker folder. ConvertFilter hands each
 * part of a filter to its own converter: streets, actions, ranges, bet sizing and hand strength.
 * Hand strength takes the most work. Its system string joins numbered cells with "&", "|" and "!";
 * AddScopesForOr brackets it, and ConvertExpressionToCard then parses it recursively into nested
 * cards of operators and cells. Enum flags are mapped by name where possible, with hand-written
 * expansions for old combined flags and NotImplementedException for any flag left over.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;
using ZenreVex.Config;
using ZenreVex.Poker;
using ZenreVex.Common;
using System.Collections.Generic;
using System.Linq;
using StreetFilter = ConvertFrom2_0Lib.Old.Filter;
using Range = ConvertFrom2_0Lib.Old.Range;

namespace ConvertFrom2_0Lib
{
    public static class FilterConverter
    {
        /// <summary>
        /// Paths are built from the process's current directory, so this must run with that
        /// directory holding Config. The marker list is read once, before any filter is converted.
        /// The FilterList folder is removed only after ConvertAll returns, so every callback
        /// searches the same list.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void ConvertFilters()
        {
            string filterListDir = Environment.CurrentDirectory + @"\Config\Editor\FilterList";
            // Starts empty, so a missing FilterList folder leaves every filter without a marker,
            // and each one is saved directly in the directory PathsProvider gives.
            List<string> filterTreeMarkers = new List<string>();
            if (Directory.Exists(filterListDir))
            {
                // The search is recursive, so markers in nested folders count. A marker's folder
                // path is what later rebuilds the tree position.
                filterTreeMarkers = Directory.GetFiles(filterListDir, "*.f", SearchOption.AllDirectories).ToList();
            }

            // Each old object is read with the old protobuf model passed as the last argument, and
            // the callback both converts and saves it.
            RefactoredObjectConverter.ConvertAll<StreetFilter>(Environment.CurrentDirectory + @"\Config\Filters\", ".filter", (oldFilter) =>
            {
                var filter = ConvertFilter(oldFilter);
                // Finds the first marker file whose path ends with the filter name followed by
                // ".f", directly after a folder separator or '%'. Its folder gives the filter's
                // place in the tree.
                string subDir = filterTreeMarkers.FirstOrDefault(x => x.EndsWith("\\" + oldFilter.Name + ".f", StringComparison.Ordinal) || x.EndsWith("%" + oldFilter.Name + ".f", StringComparison.Ordinal));

                // Default target when no marker matched.
                string saveDir = PathsProvider.GetAbsoluteDir<Filter>();
                if (subDir != null)
                {
                    // The matched marker file is deleted before its path is turned into a
                    // subfolder name.
                    File.Delete(subDir);
                    // The FilterList prefix, the "<name>.f" tail and "%" are passed to Remove in
                    // turn. What remains is used as a relative subfolder under saveDir.
                    subDir = subDir.Remove(Environment.CurrentDirectory + @"\Config\Editor\FilterList").Remove(oldFilter.Name + ".f").Remove("%");
                    subDir.RemoveLast(1);
                    // An empty remainder keeps saveDir unchanged.
                    if(subDir.Length > 0)
                    {
                        saveDir += subDir;
                    }
                }

                // The target folder may be a new nested one taken from a marker path, so it is
                // prepared before saving.
                saveDir.CreateIfNotExists();

                // Saved with a default SaveLoadObjectProto, not the old-model one used for
                // loading, under the name filter.GetFileName() gives.
                new SaveLoadObjectProto().SaveObject(saveDir + "\\" + filter.GetFileName(), filter);
            }, false, new SaveLoadObjectProto(ConvertFrom2_0Lib.Old.ProtobufOldModel.Model));
            // Removes the whole marker tree, including markers that matched no filter.
            DirectoryHelper.DeleteIfExists(Environment.CurrentDirectory + @"\Config\Editor\FilterList");
        }

        /// <summary>
        /// Identity fields are copied directly and nested parts are delegated. Each of the three
        /// "Is...Default" flags replaces the stored groups or bet sizing with an empty list or a
        /// fresh ConfigBetSizing, so the old default state arrives as an empty value instead of the
        /// old contents.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Filter ConvertFilter(ConvertFrom2_0Lib.Old.Filter oldFilter)
        {
            var newFilter = new Filter();
            newFilter.Id = oldFilter.Id;
            newFilter.Name = oldFilter.Name;
            newFilter.IsBase = oldFilter.IsBase;
            newFilter.Streets = oldFilter.Streets.Select(ConvertStreetFilterOptions).ToList();
            newFilter.GroupsIds = oldFilter.IsPostflopDiagramGroupsDefault ? new List<int>() : oldFilter.GroupsIds;
            newFilter.HandStregth = ConvertHandStrengthFilter(oldFilter.HandStregth);
            // Keys are converted by name and values are kept. ToDictionary throws
            // ArgumentException if two old keys parse to the same new key.
            newFilter.HandOptions = oldFilter.HandOptions.ToDictionary(kv => ConvertHandOptionParameter(kv.Key), kv => kv.Value);
            newFilter.BoardGroupsIds = oldFilter.IsBoardGroupsDefault ? new List<int>() : oldFilter.BoardGroupsIds;
            newFilter.BetSizing = oldFilter.IsBetSizingGroupsDefault ? new ConfigBetSizing() : ConvertConfigBetSizing(oldFilter.BetSizing);
            // The new flag has the opposite sense: DoNotBuildSecondDiagram true gives
            // BuildSecondDiagram false.
            newFilter.BuildSecondDiagram = !oldFilter.BuildStatRules.DoNotBuildSecondDiagram;
            return newFilter;
        }

        /// <summary>
        /// Maps by member name with case ignored. Enum.Parse throws ArgumentException when the new
        /// enum has no member of that name.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static HandOptionParameters ConvertHandOptionParameter(ConvertFrom2_0Lib.Old.HandOptionParameters oldPar)
        {
            return (HandOptionParameters)Enum.Parse(typeof(HandOptionParameters), oldPar.ToString(), true);
        }

        /// <summary>
        /// Returns the old BuildStatRules type itself, produced by serializing with the old model
        /// and deserializing back.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static ConvertFrom2_0Lib.Old.BuildStatRules ConvertBuildStatRules(ConvertFrom2_0Lib.Old.BuildStatRules oldRules)
        {
            return oldRules.SerializeToString(ConvertFrom2_0Lib.Old.ProtobufOldModel.Model).Deserialize<ConvertFrom2_0Lib.Old.BuildStatRules>();
        }

        /// <summary>
        /// Each option is carried across by serializing it with the old model and deserializing it
        /// as the new BetSizingOption, so the two types need a compatible serialized layout.
        /// DoNotCalculateBetSizingStats is taken as is.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static ConfigBetSizing ConvertConfigBetSizing(ConvertFrom2_0Lib.Old.ConfigBetSizing oldConfigBetSizing)
        {
            return new ConfigBetSizing
            {
                DoNotCalculateBetSizingStats = oldConfigBetSizing.DoNotCalculateBetSizingStats,
                BetSizingOptions = oldConfigBetSizing.BetSizingOptions.Select(x => x.SerializeToString(ConvertFrom2_0Lib.Old.ProtobufOldModel.Model).Deserialize<BetSizingOption>()).ToList()
            };
        }

        /// <summary>
        /// Copies type and positions, moves IsHerosAction into IsPlayersAction and converts each
        /// stat range. Parameters are filled in afterwards, one by one.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static ActionInFilter ConvertActionInFilter(ConvertFrom2_0Lib.Old.ActionInFilter oldAction)
        {
            var action = new ActionInFilter
                    {
                        Type = oldAction.Type,
                        IsPlayersAction = oldAction.IsHerosAction,
                        Pars = new Dictionary<ActionParameters, double>(),
                        Positions = oldAction.Positions,
                        StatRanges = oldAction.StatRanges.Select(ConvertFilterStatRange).ToList(),
                        IsStatRangesAppliedToLeftVillains = oldAction.IsStatRangesAppliedToLeftVillains,
                    };

            foreach (var par in oldAction.Pars)
            {
                // A value within IsAlmostEqual of -1 is stored as positive infinity, the same
                // treatment ConvertRange gives an upper bound; e.g. -1 becomes +∞ while 3 stays 3.
                // Dictionary.Add throws if two old keys map to the same new parameter.
                action.Pars.Add(ConvertActionParameter(par.Key), par.Value.IsAlmostEqual(-1) ? double.PositiveInfinity : par.Value);
            }

            return action;
        }

        /// <summary>
        /// The range goes through ConvertRange, so an upper bound of -1 or double.MaxValue becomes
        /// infinity. FilterId and the minimum count are copied unchanged.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static FilterStatRange ConvertFilterStatRange(ConvertFrom2_0Lib.Old.FilterStatRange oldFilterStatRange)
        {
            return new FilterStatRange
            {
                FilterId = oldFilterStatRange.FilterId,
                Range = ConvertRange(oldFilterStatRange.Range),
                MinOpportuniesCount = oldFilterStatRange.MinOpportuniesCount
            };
        }

        /// <summary>
        /// Tries the name first: Enum.TryParse (case-sensitive) succeeds when the old value's
        /// ToString text names a new member. It also accepts digits, so an old value without a name
        /// passes through by number. Five old members whose text does not parse are mapped by the
        /// switch. Any other unparsed value throws NotImplementedException.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static ActionParameters ConvertActionParameter(ConvertFrom2_0Lib.Old.ActionParameters par)
        {
            ActionParameters result;
            if (Enum.TryParse(par.ToString(), out result))
            {
                return result;
            }
            switch (par)
            {
                case ConvertFrom2_0Lib.Old.ActionParameters.IsFirstOnStreet:
                    return ActionParameters.IsFirstOnStreet;
                case ConvertFrom2_0Lib.Old.ActionParameters.IsLastOnStreet:
                    return ActionParameters.IsLastOnStreet;
                case ConvertFrom2_0Lib.Old.ActionParameters.IsLastInRoundOnStreet:
                    return ActionParameters.IsLastInRoundOnStreet;
                case ConvertFrom2_0Lib.Old.ActionParameters.IsFirstHerosActionOnStreet:
                    return ActionParameters.IsFirstHerosActionOnStreet;
                case ConvertFrom2_0Lib.Old.ActionParameters.IsLastHerosActionOnStreet:
                    return ActionParameters.IsLastHerosActionOnStreet;
                default:
                    throw new NotImplementedException("Should convert " + par.ToString());
            }
        }

        /// <summary>
        /// Each inner list of old actions becomes one ActionRow, in the original order, with every
        /// action converted through ConvertActionInFilter.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static StreetFilterOptions ConvertStreetFilterOptions(ConvertFrom2_0Lib.Old.StreetFilterOptions oldStreetOptions)
        {
            var newOptions = new StreetFilterOptions
                            {
                                Street = oldStreetOptions.Street,
                                StreetDetails = ConvertStreetDetails(oldStreetOptions.StreetDetails),
                                ActionRows = new List<ActionRow>()
                            };
            ActionRow actionRow;
            foreach (NestedList<ConvertFrom2_0Lib.Old.ActionInFilter> newRow in oldStreetOptions.Actions)
            {
                actionRow = new ActionRow();
                newOptions.ActionRows.Add(actionRow);
                actionRow.Actions = newRow.List.Select(ConvertActionInFilter).ToList();
            }

            return newOptions;
        }

        /// <summary>
        /// Absent or default details give null in the new StreetFilterOptions. Otherwise the
        /// player-count and initial-pot bounds are packed into old Range pairs and sent through
        /// ConvertRange, so their open upper bounds also become infinity.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static StreetDetails ConvertStreetDetails(ConvertFrom2_0Lib.Old.StreetDetails oldStreetDetails)
        {
            if (oldStreetDetails == null || oldStreetDetails.IsDefault)
            {
                return null;
            }

            return new StreetDetails
                {
                    InitialPlayersCountRange = ConvertRange(new Range(oldStreetDetails.PlayersLeft, oldStreetDetails.PlayersRight)),
                    InitialPotRange = ConvertRange(new Range(oldStreetDetails.InitialPotLeft, oldStreetDetails.InitialPotRight))
                };
        }

        /// <summary>
        /// Extension method on the old Range. Left is kept, and Right becomes positive infinity
        /// when it is about -1 or about double.MaxValue. Example: (2, -1) gives (2, +∞); (0, 5.5)
        /// stays (0, 5.5).
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static ZenreVex.Common.Range ConvertRange(this ConvertFrom2_0Lib.Old.Range oldRange)
        {
            return new ZenreVex.Common.Range(
                oldRange.Left,
                oldRange.Right.IsAlmostEqual(-1) || oldRange.Right.IsAlmostEqual(double.MaxValue) ? double.PositiveInfinity : oldRange.Right);
        }

        /// <summary>
        /// IsFullPreflopRange is true when every entry of PreflopRange is true, which also holds
        /// for an empty array. A blank or whitespace SystemStr gives an empty card instead of
        /// parsing.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static HandStrengthFilter ConvertHandStrengthFilter(ConvertFrom2_0Lib.Old.HandStrengthFilter oldHs)
        {
            var hsFilter = new HandStrengthFilter
            {
                PreflopRange = oldHs.PreflopRange,
                IsFullPreflopRange = oldHs.PreflopRange.All(x => x),
                Card = !string.IsNullOrWhiteSpace(oldHs.SystemStr) ? ConvertExpressionToCard(oldHs.SystemStr, oldHs.DicId_HandStrengthCell) : new HandStrengthCard()
            };
            // Removes one level of wrapping. For "(1&2)", the parser returns a card whose only
            // item is the child card for "1&2", and the child replaces it.
            if (hsFilter.Card != null && hsFilter.Card.Items.Count == 1)
            {
                if (hsFilter.Card.Items.First() is HandStrengthCard)
                {
                    hsFilter.Card = hsFilter.Card.Items[0] as HandStrengthCard;
                }
            }
            return hsFilter;
        }

        /// <summary>
        /// Walks the expression left to right, and i jumps past tokens longer than one character.
        /// Groups holding "&amp;" or "|" recurse, so bracket nesting in the string becomes nesting
        /// of cards. Trace of "(1)&amp;(2)": "(" reads group "1" as cell 1; "&amp;" adds And; "("
        /// reads cell 2. The result is [cell 1, And, cell 2].
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static HandStrengthCard ConvertExpressionToCard(string expression, Dictionary<int, ConvertFrom2_0Lib.Old.HandStrengthFilterCell> dicCells)
        {
            // Spaces are stripped before bracketing because AddScopesForOr inserts relative to the
            // characters right next to each "|".
            expression = expression.Replace(" ", "");
            expression = AddScopesForOr(expression);
            var card = new HandStrengthCard();

            for (int i = 0; i < expression.Length; i++)
            {
                switch (expression[i].ToString())
                {
                    case "(":
                        {
                            string innerExpression = GetExpressionInScopes(expression, i);
                            // Moves i onto the matching ")" (the inner length plus the "("
                            // itself), so the loop's i++ continues after it. For "(12)&3" at i=0,
                            // the inner text is "12" and i becomes 3, the ")" index.
                            i += innerExpression.Length + 1;
                            if (IsExpressionConvertableToCard(innerExpression))
                            {
                                card.Items.Add(ConvertExpressionToCard(innerExpression, dicCells));
                            }
                            else if (IsEpressionNotAndSingleCell(innerExpression))
                            {
                                // A group holding a single negated cell, such as "(3!)", folds its
                                // negation into the operator before it. And becomes AndNot, None
                                // becomes NotCardCell, and a preceding CardCell operator is
                                // removed. With no operator before it, a CardCell operator is
                                // inserted. The cell is then added with "!" stripped.
                                if (card.Items.LastOrDefault() is HandStrengthCardOperator)
                                {
                                    var op = card.Items.Last().Cast<HandStrengthCardOperator>();
                                    if (op.Operator == HandStrengthOperators.And)
                                    {
                                        op.Operator = HandStrengthOperators.AndNot;
                                    }
                                    else if (op.Operator == HandStrengthOperators.None)
                                    {
                                        op.Operator = HandStrengthOperators.NotCardCell;
                                    }
                                    else if (op.Operator == HandStrengthOperators.CardCell)
                                    {
                                        card.Items.Remove(op);
                                    }
                                }
                                else
                                {
                                    card.Items.Add(new HandStrengthCardOperator{ Operator = HandStrengthOperators.CardCell });
                                }
                                card.Items.Add(ConvertExpressionToCell(innerExpression.Remove("!"), dicCells));
                            }
                            else
                            {
                                // A plain group such as "(7)" adds just the cell.
                                card.Items.Add(ConvertExpressionToCell(innerExpression, dicCells));
                            }
                            break;
                        }
                    // Outside brackets, each operator character becomes one operator item: "&"
                    // And, "!" CardCell, "|" None.
                    case "&":
                        card.Items.Add(new HandStrengthCardOperator { Operator = HandStrengthOperators.And });
                        break;
                    case "!":
                        card.Items.Add(new HandStrengthCardOperator { Operator = HandStrengthOperators.CardCell });
                        break;
                    case "|":
                        card.Items.Add(new HandStrengthCardOperator { Operator = HandStrengthOperators.None });
                        break;
                    default:
                        {
                            // Any other character starts a cell number. ReadInt reads the digits
                            // and i advances by their count minus one; for "15&2" at i=0 it reads
                            // 15 and i becomes 1, so the loop next sees "&". dicCells throws
                            // KeyNotFoundException for a number with no cell.
                            int index = ReadInt(expression, i);
                            i += (index.ToString().Length - 1);
                            card.Items.Add(ConvertHandStrengthCell(dicCells[index]));
                        }
                        break;
                }
            }

            return card;
        }

        /// <summary>
        /// Only the first number in the expression is used; other characters are ignored.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static HandStrengthCardCell ConvertExpressionToCell(string expression, Dictionary<int, ConvertFrom2_0Lib.Old.HandStrengthFilterCell> dicCells)
        {
            return ConvertHandStrengthCell(dicCells[ReadInt(expression, 0)]);
        }

        /// <summary>
        /// Skips characters until the first digit at or after index, collects consecutive digits,
        /// and stops at the next non-digit. ReadInt("(12&amp;3", 0) gives 12. With no digit, result
        /// stays null and int.Parse throws ArgumentNullException.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int ReadInt(string systemStr, int index)
        {
            string nums = "0123456789";

            bool isReading = false;
            string result = null;

            for (int i = index; i < systemStr.Length; i++)
            {
                if (nums.Contains(systemStr[i]))
                {
                    result += systemStr[i].ToString();
                    isReading = true;
                    continue;
                }
                else if (isReading)
                {
                    break;
                }
            }

            return int.Parse(result);
        }

        /// <summary>
        /// Returns the text strictly between the "(" at openScopeIndex and its matching ")",
        /// counting nested pairs; from index 0 of "(1&amp;(2|3))&amp;4" it gives "1&amp;(2|3)".
        /// Empty brackets give null, and with no matching ")" the rest of the string is returned.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetExpressionInScopes(string systemStr, int openScopeIndex)
        {
            int scopes = 0;

            string result = null;

            for (int i = openScopeIndex + 1; i < systemStr.Length; i++)
            {
                if (systemStr[i] == '(')
                {
                    scopes++;
                }
                else if (systemStr[i] == ')')
                {
                    if (scopes == 0)
                    {
                        return result;
                    }

                    scopes--;
                }

                result += systemStr[i].ToString();
            }

            return result;
        }

        /// <summary>
        /// For each "|", brackets are inserted around both operands. Trace of "(1)|(2)": the first
        /// two inserts give "(1))|((2)". The forward scan reaches the end and inserts before the
        /// last ")", giving "(1))|((2))". The backward scan reaches index 0 and gives
        /// "((1))|((2))".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string AddScopesForOr(string systemStr)
        {
            string result = systemStr;
            for (int i = 0; i < result.Length; i++)
            {
                if (result[i] == '|')
                {
                    // The insert at i+1 comes first, so it does not shift index i-1, which still
                    // points at the character before "|". After both inserts, "|" sits at i+1.
                    result = result.Insert(i + 1, "(");
                    result = result.Insert(i - 1, ")");

                    // Закрыть скобку в случае если в конце находится выражение с "&" или "!", например
                    // (1|2&3!) -> исправляется на (1|(2&3!))
                    bool hasInnerScope = false;
                    // A "(" sets a one-level flag that the next ")" clears. A ")" met without the
                    // flag gets a ")" inserted before it. Reaching the last character inserts
                    // before that character.
                    for (int j = i + 2; j < result.Length; j++)
                    {
                        if (result[j] == '(')
                        {
                            hasInnerScope = true;
                        }
                        else if (result[j] == ')')
                        {
                            if (!hasInnerScope)
                            {
                                result = result.Insert(j, ")");
                                break;
                            }
                            else
                            {
                                hasInnerScope = false;
                            }
                        }

                        if (j == result.Length - 1)
                        {
                            result = result.Insert(j, ")");
                            break;
                        }
                    }
                    
                    bool hasInnerScopesEnd = false;
                    // This scan mirrors the forward one, moving leftward. It starts on the ")"
                    // just inserted, so the flag is set at once. It inserts "(" before the first
                    // unflagged "(" or at index 0.
                    for (int j = i - 1; j >= 0; j--)
                    {
                        if (result[j] == ')')
                        {
                            hasInnerScopesEnd = true;
                        }
                        else if (result[j] == '(')
                        {
                            if (!hasInnerScopesEnd)
                            {
                                result = result.Insert(j, "(");
                                break;
                            }
                            else
                            {
                                hasInnerScopesEnd = false;
                            }
                        }

                        if (j == 0)
                        {
                            result = result.Insert(j, "(");
                            break;
                        }
                    }
                    // Skips the "|" (now at i+1) and the "(" after it; the loop's i++ then moves
                    // past them.
                    i += 2;
                }
            }

            return result;
        }

        /// <summary>
        /// A group becomes a child card when it holds "|" or "&amp;"; "!" alone does not count.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool IsExpressionConvertableToCard(string expression)
        {
            return expression.Contains("|") || expression.Contains("&");
        }

        /// <summary>
        /// Matches groups with "!" and neither "|" nor "&amp;", such as "3!".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool IsEpressionNotAndSingleCell(string expression)
        {
            return !expression.Contains("|") && !expression.Contains("&") && expression.Contains("!");
        }

        /// <summary>
        /// Board masks are converted for all three streets. The single old HandValueMask goes only
        /// to the field of the street named by HandValueStreet. A null street, or any street other
        /// than flop, turn or river, assigns no hand-value field.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static HandStrengthCardCell ConvertHandStrengthCell(ConvertFrom2_0Lib.Old.HandStrengthFilterCell oldCell)
        {
            var cell = new HandStrengthCardCell
            {
                FlopBoardMask = ConvertOldFlopBoardMask(oldCell.FlopBoardMask),
                TurnBoardMask = ConvertOldTurnBoardMask(oldCell.TurnBoardMask),
                RiverBoardMask = ConvertOldRiverBoardMask(oldCell.RiverBoardMask)
            };

            if(oldCell.HandValueStreet != null)
            {
                if (oldCell.HandValueStreet == Streets.Flop)
                {
                    cell.FlopHandValueMask = ConvertOldHandValueMask(oldCell.HandValueMask);
                }
                else if (oldCell.HandValueStreet == Streets.Turn)
                {
                    cell.TurnHandValueMask = ConvertOldHandValueMask(oldCell.HandValueMask);
                }
                else if (oldCell.HandValueStreet == Streets.River)
                {
                    cell.RiverHandValueMask = ConvertOldHandValueMask(oldCell.HandValueMask);
                }
            }

            return cell;
        }

        /// <summary>
        /// Starts from the zero value and ORs in each old flag. A flag whose name exists in
        /// HandValues is taken by name first. Otherwise TwoPairOrTrips expands to TwoPair, Set and
        /// Trips, and any other flag throws NotImplementedException.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static HandValues ConvertOldHandValueMask(ConvertFrom2_0Lib.Old.HandValues oldMask)
        {
            var mask = default(HandValues);
            foreach (var flag in oldMask.GetFlags())
            {
                HandValues value;
                if (Enum.TryParse(flag.ToString(), out value))
                {
                    mask |= value;
                }
                else if (flag == ConvertFrom2_0Lib.Old.HandValues.TwoPairOrTrips)
                {
                    mask |= HandValues.TwoPair | HandValues.Set | HandValues.Trips;
                }
                else
                {
                    throw new NotImplementedException("Should convert " + flag);
                }
            }

            return mask;
        }

        /// <summary>
        /// Same name-first pattern. An old combined rank flag with no same-named new member expands
        /// to each single rank it covers; e.g. HighCardT8 gives T, 9 and 8, while HighCard98 gives
        /// 9 and 8.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static FlopBoard ConvertOldFlopBoardMask(ConvertFrom2_0Lib.Old.FlopBoard oldMask)
        {
            var mask = default(FlopBoard);
            foreach (var flag in oldMask.GetFlags())
            {
                FlopBoard value;
                if (Enum.TryParse(flag.ToString(), out value))
                {
                    mask |= value;
                }
                else if (flag == ConvertFrom2_0Lib.Old.FlopBoard.HighCardQJ)
                {
                    mask |= FlopBoard.HighCardQ;
                    mask |= FlopBoard.HighCardJ;
                }
                else if (flag == ConvertFrom2_0Lib.Old.FlopBoard.HighCardT8)
                {
                    mask |= FlopBoard.HighCardT;
                    mask |= FlopBoard.HighCard9;
                    mask |= FlopBoard.HighCard8;
                }
                else if (flag == ConvertFrom2_0Lib.Old.FlopBoard.HighCard98)
                {
                    mask |= FlopBoard.HighCard9;
                    mask |= FlopBoard.HighCard8;
                }
                else if (flag == ConvertFrom2_0Lib.Old.FlopBoard.SecondCardQJ)
                {
                    mask |= FlopBoard.SecondCardQ;
                    mask |= FlopBoard.SecondCardJ;
                }
                else if (flag == ConvertFrom2_0Lib.Old.FlopBoard.SecondCardT8)
                {
                    mask |= FlopBoard.SecondCardT;
                    mask |= FlopBoard.SecondCard9;
                    mask |= FlopBoard.SecondCard8;
                }
                else if (flag == ConvertFrom2_0Lib.Old.FlopBoard.SecondCard98)
                {
                    mask |= FlopBoard.SecondCard9;
                    mask |= FlopBoard.SecondCard8;
                }
                else if (flag == ConvertFrom2_0Lib.Old.FlopBoard.ThirdCardQJ)
                {
                    mask |= FlopBoard.ThirdCardQ;
                    mask |= FlopBoard.ThirdCardJ;
                }
                else if (flag == ConvertFrom2_0Lib.Old.FlopBoard.ThirdCardT8)
                {
                    mask |= FlopBoard.ThirdCardT;
                    mask |= FlopBoard.ThirdCard9;
                    mask |= FlopBoard.ThirdCard8;
                }
                else
                {
                    throw new NotImplementedException("Should convert " + flag);
                }
            }

            return mask;
        }

        /// <summary>
        /// Turn flags with no same-named new member expand as follows: A gives HighCardA, KJ gives
        /// K, Q and J, and TLower gives T, 9, 8 and HighCard72.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static TurnBoard ConvertOldTurnBoardMask(ConvertFrom2_0Lib.Old.TurnBoard oldMask)
        {
            var mask = default(TurnBoard);
            foreach (var flag in oldMask.GetFlags())
            {
                TurnBoard value;
                if (Enum.TryParse(flag.ToString(), out value))
                {
                    mask |= value;
                }
                else if (flag == ConvertFrom2_0Lib.Old.TurnBoard.A)
                {
                    mask |= TurnBoard.HighCardA;
                }
                else if (flag == ConvertFrom2_0Lib.Old.TurnBoard.KJ)
                {
                    mask |= TurnBoard.HighCardK;
                    mask |= TurnBoard.HighCardQ;
                    mask |= TurnBoard.HighCardJ;
                }
                else if (flag == ConvertFrom2_0Lib.Old.TurnBoard.TLower)
                {
                    mask |= TurnBoard.HighCardT;
                    mask |= TurnBoard.HighCard9;
                    mask |= TurnBoard.HighCard8;
                    mask |= TurnBoard.HighCard72;
                }
                else
                {
                    throw new NotImplementedException("Should convert " + flag);
                }
            }

            return mask;
        }

        /// <summary>
        /// Same mapping as the turn, applied to RiverBoard.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static RiverBoard ConvertOldRiverBoardMask(ConvertFrom2_0Lib.Old.RiverBoard oldMask)
        {
            var mask = default(RiverBoard);
            foreach (var flag in oldMask.GetFlags())
            {
                RiverBoard value;
                if (Enum.TryParse(flag.ToString(), out value))
                {
                    mask |= value;
                }
                else if (flag == ConvertFrom2_0Lib.Old.RiverBoard.A)
                {
                    mask |= RiverBoard.HighCardA;
                }
                else if (flag == ConvertFrom2_0Lib.Old.RiverBoard.KJ)
                {
                    mask |= RiverBoard.HighCardK;
                    mask |= RiverBoard.HighCardQ;
                    mask |= RiverBoard.HighCardJ;
                }
                else if (flag == ConvertFrom2_0Lib.Old.RiverBoard.TLower)
                {
                    mask |= RiverBoard.HighCardT;
                    mask |= RiverBoard.HighCard9;
                    mask |= RiverBoard.HighCard8;
                    mask |= RiverBoard.HighCard72;
                }
                else
                {
                    throw new NotImplementedException("Should convert " + flag);
                }
            }

            return mask;
        }
    }
}
