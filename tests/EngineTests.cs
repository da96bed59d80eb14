/*
 * Steps Unity objects through the EngineLoop frame stepper to check two components frame by frame:
 * a billboard that restores the rotation it had on its first frame after its parent turns, and an
 * audio looper whose fade coroutines ramp a source's volume in and out. Each test starts with
 * EngineLoop.Reset so objects and scenes from earlier tests do not carry over. The Engine
 * collection keeps these tests from running in parallel with other tests that share the loop.
 */
using Skyless.Assets.Code.Skyless.Audio.Enums;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using UnityEngine;
using Xunit;

namespace Skyless.Tests
{
    [Collection("Engine")]
    public class EngineTests
    {
        [Fact]
        public void SpriteBillboardKeepsTheRotationItStartedWithWhileItsParentTurns()
        {
            EngineLoop.Reset();
            var ship = new GameObject("ship");
            var sprite = new GameObject("sprite");
            sprite.transform.SetParent(ship.transform);
            sprite.transform.rotation = Quaternion.Euler(0f, 0f, 30f);
            sprite.AddComponent<spritebillboard2>();
            // One frame lets the billboard record its starting 30 degree rotation before the
            // parent moves.
            EngineLoop.RunFrames(1);

            ship.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
            // Until another frame runs, the child's world z is the parent's 90 plus its local 30,
            // which is 120.
            Assert.Equal(120f, sprite.transform.eulerAngles.z, 3);
            EngineLoop.RunFrames(1);

            Assert.Equal(30f, sprite.transform.eulerAngles.z, 3);
            Assert.Equal(90f, ship.transform.eulerAngles.z, 3);
        }

        [Fact]
        public void AudioLooperFadesItsLoopInAndOutOverTheFramesWithCoroutines()
        {
            EngineLoop.Reset();
            EngineLoop.RegisterScene("Ambience", () =>
            {
                var wind = new GameObject("wind", typeof(AudioSource));
                AudioLooper looper = wind.AddComponent<AudioLooper>();
                looper.MainClip = Resources.Load<AudioClip>("Audio/Wind");
                looper.IntroType = ClipIOType.Fade;
                looper.FadeIn = 1f;
                looper.OutroType = ClipIOType.Fade;
                looper.FadeOut = 0.5f;
                looper.PlayOnAwake = true;
            });
            EngineLoop.LoadFirstScene("Ambience");
            AudioLooper ambience = Object.FindObjectOfType<AudioLooper>();
            AudioSource source = ambience.GetComponent<AudioSource>();

            EngineLoop.RunFrames(30);
            Assert.True(source.isPlaying);
            Assert.Same(ambience.MainClip, source.clip);
            // The expected volumes tie frames to time: after 30 frames the 1 second fade-in is
            // half done, and after 61 frames it is complete.
            Assert.Equal(0.5f, source.volume, 3);
            EngineLoop.RunFrames(31);
            Assert.Equal(1f, source.volume, 3);

            ambience.ToggleAudio(false);
            // Fourteen frames into the 0.5 second fade-out the volume is back to 0.5 and the
            // source still plays; 20 frames later it has stopped at zero.
            EngineLoop.RunFrames(14);
            Assert.Equal(0.5f, source.volume, 3);
            Assert.True(source.isPlaying);
            EngineLoop.RunFrames(20);
            Assert.False(source.isPlaying);
            Assert.Equal(0f, source.volume, 3);
        }
    }
}
