/*
 * Clones selected HUD stat cells, or a whole stat page item, and gives each clone its own copy of
 * the filter it points to, narrowed by the mass clone dialog's settings. Both public entry paths
 * go through CloneCells, which moves the cells into a new table whose top-left is zero and sends
 * each referenced filter through CloneFilter. CloneFilter either imposes a template filter's
 * actions (CloneByCustomFilter, ImposeActionOnFilter, ImposeAction) or writes position, stack and
 * player-count criteria (CloneByCriteria), then saves the clone and can overwrite filters that
 * have the same name. The map from original to cloned filter ids lives as long as the helper
 * instance, so a filter shared by several cells is cloned once per instance. SetDisplayOptions
 * copies the dialog's non-default ranges and positions onto display options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using Positions = ZenreVex.Poker.Positions;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneHelper
    {
        /// <summary>
        /// Union of all eleven position flags. A dialog position that equals this value, or is
        /// zero, is read as "no restriction" and is not written anywhere.
        /// </summary>
        private const Positions AllPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP
                                               | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        /// <summary>
        /// Pairs of (original filter Id, cloned filter Id). They are searched linearly by Item1 in
        /// CloneFilter, and their Item2 is redirected to an existing filter when a same-name
        /// overwrite happens.
        /// </summary>
        private List<Tuple<int, int>> cloneFilterHashs = new List<Tuple<int, int>>();
        /// <summary>
        /// Resolved once, when the helper is created. It is used only to find and overwrite filters
        /// with the clone's name.
        /// </summary>
        private Repository<Filter> filtersRepository = Workflow.Get<Repository<Filter>>();

        #region Public methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloneSelectedCellsInserted(StatsTableViewModel vm, MassCloneDialogResult dialogResult)
        {
            // The clone's cells start at row 0 and column 0, and the table is sized to the
            // selection's bounding box.
            StatsTable clone = CloneCells(vm.SelectedCells.Select(x => x.GetModel()).ToList(), dialogResult);
            // This is the first row below the selection. For example, a cell at row 2 with span 1
            // and a cell at row 3 with span 2 give max(3, 5) = 5.
            int offsetUp = vm.SelectedCells.Max(x => x.Row + x.RowSpan);

            // Every row is inserted at the same index, so the rows under the selection move down
            // by RowCount and the pasted block fits without overwriting existing cells.
            for (int i = 0; i < clone.RowCount; i++)
            {
                vm.AddRow(offsetUp);
            }

            int offsetLeft = vm.SelectedCells.Min(x => x.Column);

            foreach (StatsTableCell cell in clone.Cells)
            {
                // Alignment by left selected column, right below the selection
                cell.Column += offsetLeft;
                // The clone's row 0 lands on offsetUp. With the example above, clone row 1 goes to
                // row 6.
                cell.Row += offsetUp;
                // Each cloned cell is placed into the widened grid through its own new view model
                // bound to vm's undo/redo manager.
                vm.ReplaceCell(new StatsTableCellViewModel(vm, cell, vm.UndoRedoManager, false));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatPageItemViewModel CloneSelectedCellsSeparate(StatPageItemViewModel vm,
            MassCloneDialogResult dialogResult)
        {
            if (vm == null) throw new ArgumentNullException(nameof(vm));
            if (dialogResult == null) throw new ArgumentNullException(nameof(dialogResult));

            // Display options are not applied per cell here, because this path puts the dialog's
            // conditions on the new page item instead.
            StatsTable clone = CloneCells(vm.Content
                .Cast<StatsTableViewModel>()
                .SelectedCells
                .Select(x => x.GetModel())
                .ToList(), dialogResult, applyDisplayOptions: false);

            // A new page item is built from the model, and only its Content is swapped for the
            // cloned table.
            StatPageItem statPageItem = vm.GetModel().CloneByProto();

            statPageItem.Content = clone;

            // The position is reset to the origin while the original width and height are kept.
            statPageItem.Bounds = new System.Windows.Rect(0, 0, statPageItem.Bounds.Width, statPageItem.Bounds.Height);
            // This needs both flags, the same condition CloneCells uses per cell.
            if (dialogResult.ApplyDisplayConditions)
            {
                if (dialogResult.CloneByParameters)
                {
                    DisplayOptions displayOptions = statPageItem.GetOrCreateDisplayOptions();
                    SetDisplayOptions(displayOptions, dialogResult);
                }
            }

            return StatPageItemViewModelFactory.GetViewModel(statPageItem, vm.UndoRedoManager, vm.Parent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Clone<T>(T obj, MassCloneDialogResult dialogRes) where T : IFilterContainer
        {
            if (dialogRes == null) throw new ArgumentNullException(nameof(dialogRes));

            // The clone keeps the original FilterId unless that id resolves to a Filter. In that
            // case it is repointed to the cloned filter, and a filter that was already cloned by
            // this helper is reused.
            T clone = obj.CloneByProto();
            Filter filter = clone.FilterId.GetEntity<Filter>();

            if (filter != null)
            {
                clone.FilterId = CloneFilter(filter, dialogRes).Id;
            }

            return clone;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsTable CloneCells(List<StatsTableCell> cellsToClone, MassCloneDialogResult dialogRes, bool applyDisplayOptions = true)
        {
            if (dialogRes == null) throw new ArgumentNullException(nameof(dialogRes));

            // The starting values let the first cell set every bound. Right and bottom are
            // exclusive edges.
            int left = int.MaxValue,
                right = 0,
                top = int.MaxValue,
                bottom = 0;

            foreach (StatsTableCell cell in cellsToClone)
            {
                if (cell.Column < left) left = cell.Column;
                // For example, cells at column 3 with span 2 and at column 5 with span 1 give left
                // 3 and right 6, so the table is 3 columns wide.
                if (cell.Column + cell.ColumnSpan > right) right = cell.Column + cell.ColumnSpan;
                if (cell.Row < top) top = cell.Row;
                if (cell.Row + cell.RowSpan > bottom) bottom = cell.Row + cell.RowSpan;
            }

            var result = new StatsTable(right - left, bottom - top);

            foreach (StatsTableCell cell in cellsToClone)
            {
                // A cell that throws is logged and left out of the result, and the remaining cells
                // are still cloned.
                try
                {
                    StatsTableCell clonedCell = cell.CloneByProto();

                    // The id comes from the cloned content when it holds a filter. Otherwise it
                    // comes from the original cell's multi-entity container, if there is one.
                    int? entityId = (clonedCell.Content as IFilterContainer)?.FilterId
                                        ?? (cell.Content as IMultiEntityContainer)?.EntityId;
                    if (entityId != null)
                    {
                        // If the id doesn't resolve to a Filter, the cell keeps its original
                        // reference unchanged.
                        Filter originalFilter = ((int)entityId).GetEntity<Filter>();
                        if (originalFilter != null)
                        {
                            // Cells that share one original filter receive the same cloned filter,
                            // because CloneFilter looks up earlier clones first.
                            int clonedFilterId = CloneFilter(originalFilter, dialogRes).Id;
                            // The new id is written back through whichever interface the content
                            // implements. A multi-entity container whose type argument isn't
                            // Filter is left as it is.
                            if (clonedCell.Content is IFilterContainer)
                            {
                                clonedCell.Content.Cast<IFilterContainer>().FilterId = clonedFilterId;
                            }
                            else if (clonedCell.Content is IMultiEntityContainer<Filter>)
                            {
                                clonedCell.Content.Cast<IMultiEntityContainer<Filter>>().EntityId = clonedFilterId;
                            }
                        }
                    }

                    // This shifts the cell into the new table's coordinates. For example, top 4
                    // and left 3 move a cell at (5, 6) to (1, 3).
                    clonedCell.Row -= top;
                    clonedCell.Column -= left;

                    result.ReplaceCell(clonedCell); // add cell AFTER modification

                    // Display conditions go on the cell itself only when the caller allows it and
                    // the dialog both applies conditions and clones by parameters.
                    if (applyDisplayOptions && dialogRes.ApplyDisplayConditions && dialogRes.CloneByParameters)
                    {
                        DisplayOptions displayOptions = clonedCell.GetOrCreateDisplayOptions();
                        SetDisplayOptions(displayOptions, dialogRes);
                    }
                }
                catch (Exception ex)
                {
                    LogSessions.Editor.LogExceptionUnique("in MassCloneHelper.CloneCells", ex);
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DisplayOptions SetDisplayOptions(DisplayOptions displayOptions, MassCloneDialogResult dialogRes)
        {
            // A setting is written only when it differs from its dialog default, so default
            // settings leave the existing display options untouched. The unit flag decides whether
            // the range goes to the BB property or the M property.
            if (!dialogRes.InitialStacksizeRange.IsZeroToInf)
            {
                if (dialogRes.IsInitialStacksizeInBB)
                {
                    displayOptions.InitialStacksizeInBBRange = dialogRes.InitialStacksizeRange.Clone();
                }
                else
                {
                    displayOptions.InitialStacksizeInMRange = dialogRes.InitialStacksizeRange.Clone();
                }
            }

            // 2 to 10 players is the default and is not written.
            if (!dialogRes.PlayersCount.IsFrom2To10)
            {
                displayOptions.InitialPlayersRange = dialogRes.PlayersCount.Clone();
            }

            // The "among VPIPed" flag chooses which of the two effective-stack properties receives
            // the range, and the unit flag is stored next to it.
            if (!dialogRes.EffStackOnFirstActionRange.IsZeroToInf)
            {
                if (dialogRes.IsEffStackAmongVpiped)
                {
                    displayOptions.EffStackOnFirstActionAmongVpipedRange = dialogRes.EffStackOnFirstActionRange.Clone();
                    displayOptions.IsEffStackOnFirstActionAmongVpipedInBB = dialogRes.IsEffStacksizeInBB;
                }
                else
                {
                    displayOptions.EffStackOnFirstActionRange = dialogRes.EffStackOnFirstActionRange.Clone();
                    displayOptions.IsEffStackOnFirstActionInBB = dialogRes.IsEffStacksizeInBB;
                }
            }

            if (dialogRes.PlayerPosition > 0 && dialogRes.PlayerPosition != AllPositions)
            {
                displayOptions.Position = dialogRes.PlayerPosition;
            }

            if (dialogRes.VillainPosition > 0 && dialogRes.VillainPosition != AllPositions)
            {
                // The villain selection is stored in HerosPosition.
                displayOptions.HerosPosition = dialogRes.VillainPosition;
            }

            return displayOptions;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Filter CloneFilter(Filter filter, MassCloneDialogResult dialogRes)
        {
            if (filter == null) throw new ArgumentNullException(nameof(filter));

            // The local function returns 0 when no clone has been recorded for an id, and 0 is
            // read as "not cloned yet".
            int FindClonedFilterBy(int id) => cloneFilterHashs.FirstOrDefault(x => x.Item1 == id)?.Item2 ?? 0;

            int clonedFilterId = FindClonedFilterBy(filter.Id);
            // A filter that was cloned earlier is returned as it is, and the current dialog
            // settings are not applied to it again.
            if (clonedFilterId != 0)
            {
                return clonedFilterId.GetFilter();
            }

            Filter clon = dialogRes.CloneByCustomFilter
                ? CloneByCustomFilter(filter, dialogRes.CustomFilter, dialogRes.GetNewFilterName(filter.Name))
                : CloneByCriteria(
                    filter,
                    dialogRes.PlayerPosition,
                    dialogRes.VillainPosition,
                    dialogRes.EffStackOnFirstActionRange,
                    dialogRes.InitialStacksizeRange,
                    dialogRes.IsEffStacksizeInBB,
                    dialogRes.IsInitialStacksizeInBB,
                    dialogRes.IsEffStackAmongVpiped,
                    dialogRes.PlayersCount,
                    dialogRes.GetNewFilterName(filter.Name));

            // The pair is recorded before saving, so the overwrite step below can find and
            // redirect it.
            cloneFilterHashs.Add(new Tuple<int, int>(filter.Id, clon.Id));

            clon.SaveEntity();

            // Every other filter with the clone's name receives the clone's content through
            // Overwrite, and the id map is redirected to the existing filter.
            if (dialogRes.OverwriteExistingFiltersWithSameName)
            {
                var existingFilters = filtersRepository.ListObjects
                    .Where(x => x.Name == clon.Name && !ReferenceEquals(clon, x)).ToList();

                foreach (Filter existingFilter in existingFilters)
                {
                    // The pair is matched by the clone's id. After the first redirect no pair
                    // holds clon.Id, so any further same-name filters are still overwritten, but
                    // the map keeps pointing at the first one.
                    Tuple<int, int> match = cloneFilterHashs.FirstOrDefault(x => x.Item2 == clon.Id);

                    if (match != null)
                    {
                        cloneFilterHashs.Remove(match);
                        cloneFilterHashs.Add(new Tuple<int, int>(match.Item1, existingFilter.Id));
                    }

                    filtersRepository.Overwrite(clon, existingFilter);
                }
            }

            // After an overwrite the clone is gone: the cell takes the filter that holds its copy.
            return FindClonedFilterBy(filter.Id).GetFilter();
        }

        /// <summary>
        /// If user select checkbox 'Clone by filter parameters'.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Filter CloneByCriteria(
            Filter filterToClone,
            Positions playerPosition,
            Positions villainPosition,
            Common.Range playerEffStacksize,
            Common.Range playerInitialStacksize,
            bool isEffStackInBB,
            bool isInitialStacksizeInBB,
            bool isEffStackAmongVpiped,
            Common.Range playersCount,
            string newFilterName)
        {
            if (filterToClone == null) throw new ArgumentNullException(nameof(filterToClone));

            // The new filter is a copy of filterToClone under the new name, and the dialog
            // criteria are then written into it.
            var clone = Workflow.Get<Factory<Filter>>().CloneObject(newFilterName, filterToClone, false);

            // Erase other positions
            if (playerPosition > 0 && playerPosition != AllPositions)
            {
                clone.HandOptions.AddOrSet(Model.HandOptionParameters.PlayersPosition, (int)playerPosition);
                foreach (ActionInFilter action in clone.GetAllActions(Streets.Preflop).Where(x => x.IsPlayersAction))
                {
                    action.Positions = AllPositions;
                }
            }

            if (villainPosition > 0 && villainPosition != AllPositions)
            {
                // Each preflop action that isn't the hero's is limited to exactly the villain
                // selection.
                foreach (ActionInFilter action in clone.GetAllActions(Streets.Preflop).Where(x => !x.IsPlayersAction))
                {
                    action.Positions = villainPosition;
                }
            }

            // Each non-null first hero action gets the bounds that are set. A lower bound near
            // zero and an upper bound of +infinity are skipped. For example, 20 to +inf in BB
            // writes only PlayerAverageInitStackInBB = 20.
            if (!playerInitialStacksize.IsZeroToInf)
            {
                foreach (ActionInFilter action in clone.GetFirstActions(x => x.IsPlayersAction).NotNull())
                {
                    if (!playerInitialStacksize.Left.IsAlmostZero())
                    {
                        action.Pars.AddOrSet(isInitialStacksizeInBB
                            ? ActionParameters.PlayerAverageInitStackInBB
                            : ActionParameters.PlayerAverageInitStackInDollar, playerInitialStacksize.Left);
                    }

                    if (!double.IsPositiveInfinity(playerInitialStacksize.Right))
                    {
                        action.Pars.AddOrSet(isInitialStacksizeInBB
                            ? ActionParameters.PlayerAverageInitStackInBB_TO
                            : ActionParameters.PlayerAverageInitStackInDollar_TO, playerInitialStacksize.Right);
                    }
                }
            }

            if (!playersCount.IsFrom2To10)
            {
                SetPlayersInHand(clone.HandOptions, playersCount);
            }
            // Four key pairs are possible: VPIPed or not, times BB or dollars. Each bound is
            // skipped on the same rule as the initial stack.
            if (!playerEffStacksize.IsZeroToInf)
            {
                foreach (ActionInFilter action in clone.GetFirstActions(x => x.IsPlayersAction).NotNull())
                {
                    if (!playerEffStacksize.Left.IsAlmostZero())
                    {
                        action.Pars.AddOrSet(isEffStackAmongVpiped
                            ? (isEffStackInBB ? ActionParameters.VPIPedPlayerAverageEffStackInBB : ActionParameters.VPIPedPlayerAverageEffStackInDollar)
                            : (isEffStackInBB ? ActionParameters.PlayerAverageEffStackInBB : ActionParameters.PlayerAverageEffStackInDollar),
                            playerEffStacksize.Left);
                    }

                    if (!double.IsPositiveInfinity(playerEffStacksize.Right))
                    {
                        action.Pars.AddOrSet(isEffStackAmongVpiped
                            ? (isEffStackInBB ? ActionParameters.VPIPedPlayerAverageEffStackInBB_TO : ActionParameters.VPIPedPlayerAverageEffStackInDollar_TO)
                            : (isEffStackInBB ? ActionParameters.PlayerAverageEffStackInBB_TO : ActionParameters.PlayerAverageEffStackInDollar_TO),
                            playerEffStacksize.Right);
                    }
                }
            }

            return clone;
        }

        /// <summary>
        /// Writes the bounds of the players in the hand that narrow it (mass clone's parameters, the
        /// filter editor's hand details).
        /// </summary>
        public static void SetPlayersInHand(Dictionary<HandOptionParameters, double> handOptions, Common.Range playersCount)
        {
            // The player-count bounds follow the stack bounds' rule. 2 is the default lower bound and
            // 10 the default upper bound. The upper bound is compared with a tolerance:
            // 9.999999 or more counts as 10 and is not written.
            if (!playersCount.Left.IsAlmostEqual(2))
            {
                // For example, 3 to 10 writes only PlayersInHandLeft = 3, and 2 to 6 writes only
                // PlayersInHandRight = 6.
                handOptions.AddOrSet(Model.HandOptionParameters.PlayersInHandLeft, playersCount.Left.RoundDeviation());
            }
            if (playersCount.Right < 9.999999)
            {
                handOptions.AddOrSet(Model.HandOptionParameters.PlayersInHandRight, playersCount.Right.RoundDeviation());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Filter CloneByCustomFilter(Filter filterToClone, Filter template, string newFilterName)
        {
            if (filterToClone == null) throw new ArgumentNullException(nameof(filterToClone));
            if (template == null) throw new ArgumentNullException(nameof(template));

            // The copy under the new name gets the template's actions, street details, hand
            // options and hand strength laid over it.
            Filter clone = Workflow.Get<Factory<Filter>>().CloneObject(newFilterName, filterToClone);
            ImposeActionOnFilter(clone, template);

            return clone;
        }

        /// <param name="filter">Нужно клонировать. Клон будет модифицирован.</param>
        /// <param name="template">From this filter will be taked action rows, and, 
        /// if filter has such action rows, the rows in cloning filters will be change.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Filter ImposeActionOnFilter(Filter filter, Filter template)
        {
            if (filter == null) throw new ArgumentNullException(nameof(filter));
            if (template == null) throw new ArgumentNullException(nameof(template));

            // From here on, rows and details are taken from ObjectCopierProto's result rather than
            // from the template object the caller passed in.
            template = new ObjectCopierProto().Clone(template);

            // Rows are matched by index on each street. For example, a template with 3 preflop
            // rows and a filter with 1 merges row 0 and appends rows 1 and 2.
            foreach (StreetFilterOptions options in template.Streets)
            {
                if (options.ActionRows.Count > 0)
                {
                    var actions = options.ActionRows;

                    foreach (ActionRow row in actions)
                    {
                        // The index comes from IndexOf, which returns the first row equal to this
                        // one.
                        int index = actions.IndexOf(row);
                        if (filter.GetOrCreateStreetOptions(options.Street).ActionRows.Count > index)
                        {
                            // When a row exists at that index, its actions are overlaid action by
                            // action, and its extra trailing actions are kept.
                            ImposeAction(row.Actions, filter.GetOrCreateStreetOptions(options.Street).ActionRows.ElementAt(index).Actions);
                        }
                        else
                        {
                            filter.GetOrCreateStreetOptions(options.Street).ActionRows.Add(row);
                        }
                    }
                }

                // Street details are replaced only when the template actually sets them.
                if (options.StreetDetails != null && !options.StreetDetails.IsDefault())
                {
                    filter.GetOrCreateStreetOptions(options.Street).StreetDetails = options.StreetDetails;
                }
            }

            if (!template.IsHandOptionsDefault())
            {
                // Hand options are merged key by key. Template keys overwrite the filter's values,
                // and keys that appear only in the filter remain.
                template.HandOptions.ForEach(x => filter.HandOptions.AddOrSet(x.Key, x.Value));
            }

            if (!template.HandStregth.IsDefault())
            {
                // Hand strength is replaced as a whole, but only when the template's value is not
                // the default.
                filter.HandStregth = template.HandStregth;
            }

            return filter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ImposeAction(List<ActionInFilter> actionsTemplate, List<ActionInFilter> actionsInFilter)
        {
            foreach (ActionInFilter newAction in actionsTemplate)
            {
                // Actions are replaced by position, and any extra template actions are appended.
                // For example, template [A, B, C] over [x] gives [A, B, C], and template [A] over
                // [x, y] gives [A, y].
                int index = actionsTemplate.IndexOf(newAction);
                if (actionsInFilter.Count > index)
                {
                    actionsInFilter.RemoveAt(index);
                    actionsInFilter.Insert(index, newAction);
                }
                else
                {
                    actionsInFilter.Add(newAction);
                }
            }
        }
        #endregion
    }
}
