using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Common.RoomsDialog;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Editors
{
    public class PopupEditorTests
    {
        // The display options keep their stored room lists unless the user changed the
        // selection in the rooms dialog.
        [Fact]
        public void RoomsDialogReturnsTheSelectionAndKnowsWhetherItWasTouched()
        {
            List<Rooms> all = RoomsHelper.AllRooms;
            var dialog = new RoomsDialogViewModel(new List<Rooms> { all[1] }, true, null);

            Assert.False(dialog.WasSelectionChanged);
            Assert.Equal(new List<Rooms> { all[1] }, dialog.GetModel());

            dialog.Rooms.First(x => x.Entity == all[2]).IsSelected = true;

            Assert.True(dialog.WasSelectionChanged);
            Assert.Equal(new List<Rooms> { all[1], all[2] }, dialog.GetModel());
        }

        private class Source : IDragSource
        {
            public object GetDragData() => "text";
        }

        private class Receiver : IDropReceiver<string>
        {
            public readonly List<string> Received = new List<string>();

            public void Receive(string item) => Received.Add(item);
        }

        // Dragging in the editor: the dragged view model's data reaches a target only through
        // IDropReceiver of that data's type.
        [Fact]
        public void DropReachesOnlyReceiversOfTheDraggedType()
        {
            DragInfo dragInfo = DragDropCastHelper.GetDragData(new Source());
            var receiver = new Receiver();

            Assert.Null(DragDropCastHelper.GetDragData(new object()));
            Assert.False(DragDropCastHelper.CanDrop(new object(), dragInfo));
            Assert.True(DragDropCastHelper.CanDrop(receiver, dragInfo));

            DragDropCastHelper.Drop(receiver, dragInfo);

            Assert.Equal(new[] { "text" }, receiver.Received);
        }
    }
}
