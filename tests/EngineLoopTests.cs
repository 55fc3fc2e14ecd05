using Player;
using TorleVia;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("engine")]
    public class EngineLoopTests
    {
        public EngineLoopTests() { TestEngine.Init(); }

        [Fact]
        public void TheLoopRunsUntilQuit()
        {
            var host = new Host();
            host.Enqueue("wait 3");
            host.Enqueue("quit");
            int frames = 0;
            while (host.Frame()) frames++;
            Assert.Equal(3, frames);
            EngineHost.quitRequested = false;
        }

        [Fact]
        public void FatalErrorWindowQueuesAndIgnoreLeavesTheRest()
        {
            var host = new Host();
            var first = FatalErrorExtension.Spawn("first failure");
            var second = FatalErrorExtension.Spawn("second failure");
            host.Frame();
            Assert.Contains("FatalErrorExtension", first.stackTrace);
            Object.Destroy(first.gameObject);
            host.Frame();
            Assert.True(first == null);
            Assert.False(second == null);
            host.Frame();
            Assert.Empty(EngineHost.exceptions);
            Object.Destroy(second.gameObject);
            host.Frame();
        }
    }
}
