/*
 * Shifts a ship's layers sideways along local x in proportion to a turn offset clamped to −1..1.
 * Deeper layers in the array move further, up to MaxOffset for the last one. The resting positions
 * are captured on the first call and again whenever the number of layers changes.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Animations.Agent_Scripts
{
    /// <summary>
    /// Slides a ship's sprite layers sideways against each other as it turns, deeper layers further.
    /// </summary>
    public class ShipParallax : MonoBehaviour
    {
        public Transform[] Layers;
        public float MaxOffset = 0.1f;

        private Vector3[] _restPositions;

        public float Offset { get; private set; }

        public void SetOffset(float offset)
        {
            // Offset is clamped before use, so the largest shift is MaxOffset times the layer's
            // depth.
            Offset = Mathf.Clamp(offset, -1f, 1f);
            if (Layers == null)
            {
                return;
            }

            if (_restPositions == null || _restPositions.Length != Layers.Length)
            {
                // The positions captured here become the rest positions, so the layers should be
                // at rest when the first call happens. A null layer rests at zero.
                _restPositions = new Vector3[Layers.Length];
                for (int i = 0; i < Layers.Length; i++)
                {
                    _restPositions[i] = Layers[i] != null ? Layers[i].localPosition : Vector3.zero;
                }
            }

            for (int i = 0; i < Layers.Length; i++)
            {
                if (Layers[i] == null)
                {
                    continue;
                }

                // Depth grows with the index. With 4 layers the depths are 0.25, 0.5, 0.75 and 1,
                // so an Offset of 1 with a MaxOffset of 0.1 moves them by 0.025, 0.05, 0.075 and
                // 0.1.
                float depth = (i + 1f) / Layers.Length;
                Layers[i].localPosition = _restPositions[i] + new Vector3(Offset * MaxOffset * depth, 0f, 0f);
            }
        }
    }
}
