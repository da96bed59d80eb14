/*
 * Drives the game clock and the pause state frame by frame through the test engine loop. The tests
 * check when the clock's tick stream fires and how pausing changes TimeStopped and the engine time
 * scale.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Services;
using UniRx;
using UnityEngine;
using Xunit;
using GameClock = Skyless.Assets.Code.Skyless.Game.Services.GameClock.Time;

namespace Skyless.Tests
{
    /// <summary>
    /// The Engine collection stops xUnit from running these tests in parallel with the others in
    /// it, because they all drive one engine loop.
    /// </summary>
    [Collection("Engine")]
    public class UniRxTests
    {
        [Fact]
        public void GameClockTicksOnceASecondOfFrameTime()
        {
            EngineLoop.Reset();
            var ticks = new List<long>();
            using (new GameClock().WhenTicks.Subscribe(ticks.Add))
            {
                // Frames 1 to 59 give nothing, the 60th gives tick 0, and 120 more give ticks 1
                // and 2, so ticks count up from 0 once every 60 frames.
                EngineLoop.RunFrames(59);
                Assert.Empty(ticks);
                EngineLoop.RunFrames(1);
                Assert.Equal(new long[] { 0 }, ticks);
                EngineLoop.RunFrames(120);
                Assert.Equal(new long[] { 0, 1, 2 }, ticks);
            }
        }

        [Fact]
        public void PausingTheGameStateStopsTimeAndTheClockUntilUnpaused()
        {
            EngineLoop.Reset();
            var state = new GameState(new PreferencesService());
            var ticks = 0;
            new GameClock().WhenTicks.Subscribe(x => ticks++);
            EngineLoop.RunFrames(60);

            state.GamePaused.Value = true;
            Assert.True(state.TimeStopped);
            EngineLoop.RunFrames(120);
            Assert.Equal(1, ticks);

            state.GamePaused.Value = false;
            Assert.False(state.TimeStopped);
            Assert.Equal(1f, UnityEngine.Time.timeScale);
            EngineLoop.RunFrames(60);
            Assert.Equal(2, ticks);

            // The time scale is checked against 0 only after this call.
            state.InitGameStateReactiveProperties();
            state.GamePaused.Value = true;
            Assert.True(state.TimeStopped);
            Assert.Equal(0f, UnityEngine.Time.timeScale);
        }
    }
}
