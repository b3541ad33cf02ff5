using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Common.RoomsDialog;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;
using CalsaLia.Tests.ZenreVex.Statistics;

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

        // A panel's fresh display options hide nothing: the editor loads them as they are, and
        // every player of a hand passes them.
        [Fact]
        public void FreshDisplayOptionsLoadInTheEditorAndHideNoPlayer()
        {
            DisplayOptions options = new DisplayOptionsViewModel(new DisplayOptions()).GetModel();
            Assert.True(options.IsDefault());

            // Loaded again with no game after an Omaha one, the editor keeps no game restriction.
            var editor = new DisplayOptionsViewModel(new DisplayOptions { PokerGame = PokerGames.Omaha });
            editor.SetModel(new DisplayOptions());
            Assert.Null(editor.GetModel().PokerGame);

            Hand hand = new TestHand("mp", "co", "btn", "sb", "bb")
                .Preflop("mp folds", "co raises 0.75", "btn folds", "sb folds", "bb folds")
                .Wins("co", 1.25)
                .Process();
            Assert.All(hand.Players, p => Assert.True(DisplayOptionsHelper.HitsInitialOptions(hand, p, null, options, 100, false, null, 0)));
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
