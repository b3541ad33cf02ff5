using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZenreVex.Common;
using ZenreVex.PopupHudEditor;

namespace CalsaLia.Tests.ZenreVex.PopupHudEditor
{
    public class AddTableDialogTests : IDisposable
    {
        private class Owner : IAddTable
        {
            public readonly List<string> Added = new List<string>();

            public void AddTable(int columns, int rows) => Added.Add(columns + "x" + rows);
        }

        private readonly List<TableSize> savedSizes = ConfigPopupHudEditor.I.LastAddedTableSizes;

        public void Dispose()
        {
            ConfigPopupHudEditor.I.LastAddedTableSizes = savedSizes;
            File.Delete(ConfigPopupHudEditor.I.Path);
        }

        // The add-table dialog of the editor: a size picked in the grid adds a table of that size
        // to the owner and goes first in the recent sizes (at most MaxTableSize of them, saved in
        // the config); a size already there only adds the table; the recent-size buttons add
        // again.
        [Fact]
        public void PickedSizeAddsTheTableAndLeadsTheRecentSizes()
        {
            ConfigPopupHudEditor.I.LastAddedTableSizes = new List<TableSize>
            {
                new TableSize { Columns = 2, Rows = 2 },
                new TableSize { Columns = 3, Rows = 1 },
                new TableSize { Columns = 1, Rows = 4 },
            };
            var owner = new Owner();
            var dialog = new AddTableDialogViewModel(owner);

            dialog.TableSizeDialog.SelectTableSizeCommand.Execute(new TableSize { Columns = 5, Rows = 6 });
            dialog.TableSizeDialog.SelectTableSizeCommand.Execute(new TableSize { Columns = 2, Rows = 2 });
            dialog.AddSecondPreviousTableCommand.Execute(null);

            Assert.Equal(new[] { "5x6", "2x2", "2x2" }, owner.Added);
            Assert.Equal(new[] { "5x6", "2x2", "3x1" }, dialog.LastTableSizes.Select(x => x.Columns + "x" + x.Rows));
            Assert.Equal(dialog.LastTableSizes.ToList(), ConfigPopupHudEditor.I.LastAddedTableSizes);
        }
    }
}
