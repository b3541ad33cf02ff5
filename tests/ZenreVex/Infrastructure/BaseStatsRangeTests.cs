/*
 * A BaseStatsRangeViewModel over a fresh BaseStatsRange counts as default until one bound is
 * edited. GetModel writes the edited VPIP bound back and leaves the untouched hands range
 * open-ended at positive infinity.
 */
using Xunit;
using ZenreVex.Common;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests.ZenreVex.Infrastructure
{
    public class BaseStatsRangeTests
    {
        [Fact]
        public void BaseStatsFilterIsDefaultUntilARangeIsNarrowedAndWritesTheEditBack()
        {
            var vm = new BaseStatsRangeViewModel(new BaseStatsRange());
            Assert.True(vm.IsDefault());

            vm.Vpip.Right = 40;

            Assert.False(vm.IsDefault());
            Assert.Equal(40, vm.GetModel().VpipRange.Right);
            Assert.True(double.IsPositiveInfinity(vm.GetModel().HandsRange.Right));
        }
    }
}
