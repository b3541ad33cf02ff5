using Xunit;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;

namespace CalsaLia.Tests.ZenreVex.Editors
{
    // The positions dialog's select-all box follows the seat ticks through its own PropertyChanged.
    public class PositionsDialogTests
    {
        [Fact]
        public void SelectAllFollowsSeatTicks()
        {
            var vm = new PositionsDialogViewModel(Positions.None);
            vm.SetModel(Positions.Any);
            Assert.True(vm.IsAllPositionsSelected);
            vm.IsBB = false;
            Assert.False(vm.IsAllPositionsSelected);
        }
    }
}
