using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The debug menu's cheats, and the shared number and unit formats the menus rest on.
    /// </summary>
    [Collection("Engine")]
    public class DebugTests
    {
        [Fact]
        public void AddCommaBetweenThousandGroupsNegativeNumbersAndFormattedPrices()
        {
            Assert.Equal("999", 999.AddCommaBetweenThousand());
            Assert.Equal("-1,234,567", (-1234567).AddCommaBetweenThousand());
            Assert.Equal("12,345,678,901", 12345678901L.AddCommaBetweenThousand(null));
            Assert.Equal("$1,999.99", "$1999.99".AddCommaBetweenThousand());
        }

        [Fact]
        public void DeferredActionHandsExecuteValuesToItsCallbackAndStaysPendingUntilFinished()
        {
            object received = null;
            DeferredAction.Action finishing = new DeferredAction.Action((prev_results, result) =>
            {
                received = ((object[])prev_results[0].Value)[0];
                result.Finish();
            });
            DeferredAction.Action waiting = new DeferredAction.Action((prev_results, result) => { });

            Assert.Equal(DeferredAction.Status.Done, finishing.Execute(new object[] { "request" }).Status);
            Assert.Equal("request", received);
            Assert.Equal(DeferredAction.Status.Pending, waiting.Execute(new object[] { "request" }).Status);
        }
    }
}
