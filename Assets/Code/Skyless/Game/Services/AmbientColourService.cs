/*
 * Chooses an ambient light colour for a segment and passes it to LerpToColor: the scene's HDR
 * colour when the scene defines one, otherwise the parent region's colour. LerpColor is a
 * coroutine that blends RenderSettings.ambientLight from its value at the start towards that
 * colour over _duration seconds.
 */
using System;
using System.Collections;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class AmbientColourService: IAmbientColourService
    {
        [Inject]
        private IConfiguration _configuration;

        private bool _lerping;

        private float _duration;
        private float _timeSpent;
        private IDisposable _coroutine;
        private DateTime _timeAtStart;
        private DateTime _timeAtEnd;

        public AmbientColourService()
        {
        }

        public void SegmentChange(Segment segment)
        {
            if (segment.SkylessScene.HasAmbientHdrColor)
            {
                LerpToColor(segment.SkylessScene.AmbientHdrColor);
            }
            else
            {
                LerpToColor(segment.ParentRegion.AmbientHdrColor);
            }
        }

        public void LerpToColor(Color lerpTo)
        {
        }

        private IEnumerator LerpColor(Color lerpTo)
        {
            _lerping = true;
            _timeSpent = 0;
            Color startColor = RenderSettings.ambientLight;
            _timeAtStart = DateTime.Now;

            // Progress is a 0 to 1 fraction that grows by deltaTime / _duration each frame; with
            // _duration 2 at 60 frames per second, it gains about 0.0083 a frame and ends after
            // roughly 120 frames.
            float inversedTime = 1f / _duration;

            _timeSpent = 0;

            while (_timeSpent < 1)
            {
                RenderSettings.ambientLight = Color.Lerp(startColor, lerpTo, _timeSpent);
                yield return null;
                _timeSpent += (Time.deltaTime * inversedTime);
            }

            // When the blend finishes, the duration is reloaded from AmbientLerpDuration for the
            // next blend and the held coroutine handle is disposed.
            _lerping = false;
            _timeSpent = 0f;
            _duration = _configuration.AmbientLerpDuration;
            _coroutine.Dispose();

            TimeSpan duration = DateTime.Now.Subtract(_timeAtStart);
        }
    }
}
