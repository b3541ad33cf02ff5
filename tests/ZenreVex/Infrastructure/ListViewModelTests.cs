/*
 * Checks ListViewModel as a wrapper of item view models. GetModel asks each item in Items for its
 * model, in order. When an UndoRedoManager is given, each AddItem and RemoveItem becomes its own
 * undoable step.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace CalsaLia.Tests.ZenreVex.Infrastructure
{
    public class ListViewModelTests
    {
        public class Item
        {
            public string Text;
        }

        // No factory given: the list builds these through the (model, setModel, parent) constructor.
        public class ItemViewModel : ViewModelBase<Item>
        {
            public string Text;

            public ItemViewModel(Item model, bool setModel = true, object parent = null) : base(model, setModel, parent) { }

            /// <summary>
            /// Copies the text in; later edits live only on the view model until GetModel builds a
            /// new Item from them.
            /// </summary>
            public override void SetModel(Item model) => Text = model.Text;

            public override Item GetModel(Item model) => new Item { Text = Text };
        }

        private static List<string> Texts(ListViewModel<Item, ItemViewModel> list) => list.GetModel().Select(x => x.Text).ToList();

        [Fact]
        public void EditedItemsAreWrittenBackInOrder()
        {
            // Without a manager the edits still apply; there is just no history to undo.
            var list = new ListViewModel<Item, ItemViewModel>(new List<Item> { new Item { Text = "a" }, new Item { Text = "b" } });
            list.Items[1].Text = "B";
            list.AddItem(new ItemViewModel(new Item { Text = "c" }));

            Assert.Equal(new[] { "a", "B", "c" }, Texts(list));
        }

        [Fact]
        public void AddingAndRemovingItemsCanBeUndoneAndRedone()
        {
            var manager = new UndoRedoManager();
            var list = new ListViewModel<Item, ItemViewModel>(new List<Item> { new Item { Text = "a" }, new Item { Text = "b" } }, manager);

            list.RemoveItem(list.Items[0]);
            list.AddItem(new ItemViewModel(new Item { Text = "c" }));
            Assert.Equal(new[] { "b", "c" }, Texts(list));

            // The two undos reverse the add and then the remove, and 'a' returns to the front, its
            // old place, not the end.
            manager.Undo();
            manager.Undo();
            Assert.Equal(new[] { "a", "b" }, Texts(list));

            // One redo re-applies only the removal.
            manager.Redo();
            Assert.Equal(new[] { "b" }, Texts(list));
        }
    }
}
