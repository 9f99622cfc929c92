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
    }
}
