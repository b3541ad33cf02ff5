/*
 * Checks RelayCommand. The test lambda is asked again on every CanExecute call, and a command
 * built without a test is always executable. The typed form passes the same parameter to both the
 * test and the action.
 */
using Common;
using Xunit;

namespace CalsaLia.Tests.ZenreVex.Infrastructure
{
    public class RelayCommandTests
    {
        [Fact]
        public void CommandIsEnabledOnlyWhileItsTestAnswersTrue()
        {
            bool allowed = false;
            int runs = 0;
            var command = new RelayCommand(() => runs++, () => allowed);

            // The lambda reads the captured flag, so flipping it changes the answer without
            // rebuilding the command.
            Assert.False(command.CanExecute(null));
            allowed = true;
            Assert.True(command.CanExecute(null));
            Assert.True(new RelayCommand(() => { }).CanExecute(null));

            command.Execute(null);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void TypedCommandHandsItsParameterToTheTestAndTheAction()
        {
            string received = null;
            var command = new RelayCommand<string>(x => received = x, x => x != null);

            // A null parameter reaches the test, which refuses it.
            Assert.False(command.CanExecute(null));
            Assert.True(command.CanExecute("a"));

            command.Execute("b");
            Assert.Equal("b", received);
        }
    }
}
