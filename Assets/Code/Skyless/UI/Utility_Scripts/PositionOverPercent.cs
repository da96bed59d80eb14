using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Utility_Scripts
{
    // Moves its transform between an empty and a full local position as its percentage changes (HUD gauges).
    public class PositionOverPercent : MonoBehaviour
    {
        public Vector3 EmptyPosition;
        public Vector3 FullPosition;

        private float _percent;

        public float Percent
        {
            get { return _percent; }
            set
            {
                // Clamping keeps the transform between the two positions: 1.5 sets the full
                // position and the getter returns 1.
                _percent = Mathf.Clamp01(value);
                // Each set moves the transform at once; it is placed only when a value is set.
                transform.localPosition = Vector3.Lerp(EmptyPosition, FullPosition, _percent);
            }
        }

        public void SetValue(float percent)
        {
            Percent = percent;
        }
    }
}
