using Xunit;
using ZenreVex.Config;
using ZenreVex.Model;

namespace CalsaLia.Tests.ZenreVex.Config
{
    public class StatisticalExpressionTests
    {
        // A badge's condition must parse and give true or false before the badge can use it;
        // editing the text asks for verification again.
        [Fact]
        public void BadgeConditionIsVerifiedOnlyWhenItParsesToABoolean()
        {
            var expression = new StatisticalExpressionViewModel(new StatisticalExpression { Value = "[VPIP] > 20 and [PFR] < 5" }, startLevel: true) { ShouldBeBoolean = true };

            expression.VerifyCommand.Execute(null);
            Assert.True(expression.IsVerified);

            expression.Value = "[VPIP] - [PFR]";
            Assert.False(expression.IsVerified);
            expression.VerifyCommand.Execute(null);
            Assert.False(expression.IsVerified);

            expression.Value = "[VPIP] >";
            expression.VerifyCommand.Execute(null);
            Assert.False(expression.IsVerified);

            Assert.Equal("[VPIP] >", expression.GetModel().Value);
        }
    }
}
