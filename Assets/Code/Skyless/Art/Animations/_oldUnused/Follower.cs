using ModestTree;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Animations._oldUnused
{
    // This class controls how the follower segments of the ship track behind the main collider body
    public class Follower : MonoBehaviour
    {
        // This serialized array is where the children that are planned to follow along should be placed in order
        // NOTE: Moving the position in the array will move the index of the gameobjects thus changing their behaviour
        public Transform[] Children;
        private Transform _root;
        private GameObject _childContainer;

        // Definition for the amplitude of the sine wave
        public float Amplitude = 8f;

        /// <summary>
        /// Phase lag in radians between consecutive children.
        /// </summary>
        public float WaveLength = .5f;
        /// <summary>
        /// The timer advances by Frequency radians per second, so one wave lasts 2π/Frequency
        /// seconds, about 4.2 s at 1.5.
        /// </summary>
        public float Frequency = 1.5f;
        private float sineWaveTimer;
        /// <summary>
        /// Distance each child keeps from the one ahead. It is also the cap on that distance.
        /// </summary>
        public float Offset;
        /// <summary>
        /// Scales the per-frame lerp factor. At 60 fps, a value of 6 covers 10% of the gap each
        /// frame.
        /// </summary>
        public float followSpeed;


        /// <summary>
        /// Reparenting in Awake means followers stop inheriting the body's movement before the
        /// first Update.
        /// </summary>
        private void Awake()
        {
            _root = GetComponent<Transform>();

            // This _childContainer object take the position(in hierarchy) of the controller script's held object, and holds onto whatever children the object has on start
            _childContainer = new GameObject(name + " (followers)");


            // We then iterate through all the listed childrens and prepent it with _childContainer to remove them from the controller object's child array
            Children.ForEach(x =>
            {
                x.SetParent(_childContainer.transform);
            });
        }

        private void Update()
        {
            // Increase the definie interval of time by Frequency
            sineWaveTimer += Time.deltaTime * Frequency;

            // While sineWaveTimer is greater than a full 360 rotation (6.2 radians) substract from it
            while (sineWaveTimer > 2 * Mathf.PI)
            {
                sineWaveTimer -= 2 * Mathf.PI;
            }

            // Iterate over the childrens array
            for (int i = 0; i < Children.Length; i++)
            {
                // Assign our transform instance var to relevant controlled gameobject
                Transform transform = Children[i];

                // Declare a unhe sine component that take the timer span for all the sine waves in a given mapping of frequency and wavelength
                // and multiplies the factor we want to shake by amplitude (degree of deflection in amplitude)
                float sine = Mathf.Sin(sineWaveTimer - (i * WaveLength)) * Amplitude;

                // Anchor the parent transform of whatever index the for iterator is on to _root for the root var and index-1 for everything after tha root object
                Transform parentTransform = i == 0 ? _root : Children[i - 1];

                // Recalculate the new angle for whichever transform parent we are in reference to via Lerp and apply it as Euler angles offset on the Z axis of the rotation
                transform.eulerAngles = Vector3.Lerp(parentTransform.eulerAngles, parentTransform.eulerAngles + new Vector3(0, 0, sine), Time.deltaTime * followSpeed);

                // This creates a new Vector3 position to destincate where the currently referenced game object position should tend towards
                Vector3 newPos = Vector3.Lerp(transform.position, parentTransform.position - (parentTransform.up * Offset) + (parentTransform.right * sine), Time.deltaTime * followSpeed);

                // Clamping to Offset means a child never trails farther than Offset from its
                // parent, however far the parent moves in one frame.
                Vector3 dir = newPos - parentTransform.position;
                //Now apply the new position, by setting the transform to the indexed parent transform position plus the offset calculated via newPos + offset relative from referenced parent
                transform.position = parentTransform.position + (Vector3.ClampMagnitude(dir, Offset));
            }
        }

        /// <summary>
        /// The container is a separate root object, so it would outlive this body unless destroyed
        /// here.
        /// </summary>
        private void OnDestroy()
        {
            // Calls the parameterless Destroy below, not Object.Destroy.
            Destroy();
        }

        private void Destroy()
        {
            Destroy(_childContainer);
        }
    }
}
