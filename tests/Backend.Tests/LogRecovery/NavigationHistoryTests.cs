using Xunit;
using ZalriLio.LogRescue.UI;

namespace Backend.Tests.LogRecovery
{
    /// <summary>
    /// Back/forward while browsing log operations: the results view's navigation
    /// history moves back and forward over the filters applied, drops the forward items when a
    /// new one is pushed, and refuses to move past either end.
    /// </summary>
    public class NavigationHistoryTests
    {
        [Fact]
        public void BackAndForwardWalkThePushedItemsAndANewPushDropsTheForwardOnes()
        {
            var history = new NavigationHistory();
            object first = history.Push();
            object second = history.Push();
            object third = history.Push();

            Assert.Same(second, history.Back());
            Assert.Same(first, history.Back());
            Assert.False(history.CanGoBack);
            Assert.Same(second, history.Forward());

            object replacement = history.Push();
            Assert.Same(replacement, history.Current());
            Assert.False(history.CanGoForward);
            Assert.Same(second, history.Back());
            Assert.Same(replacement, history.Forward());
            Assert.NotSame(third, history.Current());
        }

        [Fact]
        public void MovingPastEitherEndIsRefusedAndRollbackUndoesTheLastPush()
        {
            var history = new NavigationHistory();
            Assert.Throws<HistoryBoundsException>(() => history.Back());

            object first = history.Push();
            object second = history.Push();
            Assert.Throws<HistoryBoundsException>(() => history.Forward());

            history.Back();
            history.Push();
            history.Rollback();

            Assert.Same(first, history.Current());
            Assert.Same(second, history.Forward());
        }
    }
}
