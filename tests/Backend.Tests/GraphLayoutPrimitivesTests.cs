using App.Geometry;
using App.Maps;
using GraphAlgorithms;
using GraphLayout;
using Xunit;

namespace Backend.Tests
{
    // The label test builds a layout graph, so it begins behind the licence check as
    // GraphLayoutRunTests does.
    [Collection("LayoutGraph")]
    public class GraphLayoutPrimitivesTests
    {
        // The layout steps time themselves with this timer.
        [Fact]
        public void ATimerRunsOnceStartedAndStopsWhenStopped()
        {
            var timer = new PausableTimer();

            Assert.True(timer.IsRunning());
            Assert.False(timer.IsStopped());

            timer.Stop();

            Assert.False(timer.IsRunning());
            Assert.True(timer.IsStopped());
        }
    }
}
