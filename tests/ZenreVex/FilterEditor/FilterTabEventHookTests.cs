using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.FilterEditor
{
    public class FilterTabEventHookTests
    {
        // A row inserted at the top of a street becomes the first in the list, the old first
        // row no longer is.
        [Fact]
        public void InsertingARowAtTheTopMovesTheFirstInListMark()
        {
            var undo = new UndoRedoManager();
            var street = new StreetFilterOptionsViewModel(new StreetFilterOptions(), Streets.Flop, undo);
            var oldFirst = street.ActionRows.First();
            var row = new ActionRowViewModel(new ActionRow(), undo, street);

            street.InsertActionRow(0, row);

            Assert.True(row.IsFirstInList);
            Assert.False(oldFirst.IsFirstInList);
        }

        // Selecting a row of the tab's streets makes it the tab's selected row and street;
        // unselecting it clears both; a row of another tab leaves the selection alone.
        [Fact]
        public void RowSelectionEventsDriveTheTabsSelectedRow()
        {
            var tab = new FilterActionTabViewModel(new Filter { Streets = new List<StreetFilterOptions>() }, new UndoRedoManager(), true, null);
            var other = new FilterActionTabViewModel(new Filter { Streets = new List<StreetFilterOptions>() }, new UndoRedoManager(), true, null);
            var row = tab.TurnOptions.ActionRows.First();

            row.IsSelected = true;
            Assert.Same(row, tab.SelectedActionRow);
            Assert.Same(tab.TurnOptions, tab.SelectedStreet);
            Assert.Null(other.SelectedActionRow);

            row.IsSelected = false;
            Assert.Null(tab.SelectedActionRow);
            Assert.Null(tab.SelectedStreet);
        }
    }
}
