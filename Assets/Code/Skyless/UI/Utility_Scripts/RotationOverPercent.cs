using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Utility_Scripts
{
    // Turns its transform between an empty and a full angle about z as its percentage changes (HUD dials).
    public class RotationOverPercent : MonoBehaviour
    {
        public float EmptyAngle;
        /// <summary>
        /// At -360 the full gauge is one clockwise turn: 0.25 gives -90 degrees.
        /// </summary>
        public float FullAngle = -360f;

        private float _percent;

        public float Percent
        {
            get { return _percent; }
            set
            {
                _percent = Mathf.Clamp01(value);
                // X and y angles are set to zero on every change.
                transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(EmptyAngle, FullAngle, _percent));
            }
        }
    }
}
