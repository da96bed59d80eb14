/*
 * Pulses the scale of each listed child on a cosine wave, with each child lagging the previous one
 * by WaveLength radians, so a ripple runs down the list.
 */
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Animations._oldUnused
{
    public class SineScaler : MonoBehaviour
    {
        public Transform[] Children;
        private Vector2[] _startScale;
        public float Amplitude = 8;
        public float WaveLength = .5f;
        public float Frequency = 1.5f;
        public float ScaleMod;
        private float sineWaveTimer;


        private void Awake()
        {
            // Start scales are captured once here, and Update indexes them alongside Children, so
            // the two arrays must keep the same length.
            _startScale = new Vector2[Children.Count()];
            for (int i = 0; i < Children.Count(); i++)
            {
                _startScale[i] = new Vector2(Children[i].localScale.x, Children[i].localScale.y);
            }
        }

        private void Update()
        {
            sineWaveTimer += Time.deltaTime * Frequency;
            while (sineWaveTimer > 2 * Mathf.PI)
            {
                sineWaveTimer -= 2 * Mathf.PI;
            }

            for (int i = 0; i < Children.Length; i++)
            {
                float cosine = Mathf.Cos(sineWaveTimer - (i * WaveLength)) * Amplitude;

                // Mathf.Lerp clamps t to 0..1, so a negative cosine keeps the start scale, and
                // with Amplitude 8 any cosine above 1/8 already gives the full ScaleMod; z scale
                // is set to 0.
                Children[i].localScale = new Vector3(
                    Mathf.Lerp(_startScale[i].x, _startScale[i].x * ScaleMod, cosine),
                    Mathf.Lerp(_startScale[i].y, _startScale[i].y * ScaleMod, cosine)
                );
            }
        }
    }
}
