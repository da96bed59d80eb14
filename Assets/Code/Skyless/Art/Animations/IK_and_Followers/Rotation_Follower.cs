/*
 * Makes a chain of child transforms trail this object like a swaying tail. Awake records each
 * child's vertical offset and moves the children under a new container, so they stop inheriting
 * this transform. Update then places each child off its leader's up axis and eases its rotation
 * toward the leader's with a lagging sine sway.
 */
using System.Linq;
using ModestTree;
using Skyless.Assets.Code.Skyless.Art.Animations;
using UnityEngine;
using Random = System.Random;

namespace Skyless.Assets.Code.Skyless.Art.Animations.IK_and_Followers
{
    [AddComponentMenu("Skyless Animations/IK and Followers/Rotation Follower")]
    public class RotationFollower : MonoBehaviour
    {
        public float Amplitude = 8;
        public Transform[] Children;
        public float WaveLength = 0.5f;
        public float Frequency = 1.5f;
        public float followSpeed;
        private float[] _offsets;
        private Transform _root;
        private GameObject _childContainer;
        private float _randomOffset;
        private float sineWaveTimer = 0f;
        public bool ShouldBeDead;

        private void Start()
        {
            // This is the int overload, so the phase offset is a whole number from -10 to 10,
            // giving each instance its own sway phase.
            _randomOffset = UnityEngine.Random.Range(-10, 11);
        }

        private void Awake()
        {
            _root = GetComponent<Transform>();

            _offsets = new float[Children.Count()];

            for (int i = 0; i < Children.Count(); i++)
            {
                // Taken before reparenting: a child at local y -2 gets offset 2 and is later kept
                // 2 units below its leader along the leader's up axis.
                _offsets[i] = -Children[i].localPosition.y;
            }
            _childContainer = new GameObject(name + " (followers)");
            Children.ForEach(x => x.SetParent(_childContainer.transform));
        }
        private void Update()
        {
            if (ShouldBeDead)
            {
                Destroy(_childContainer);
                enabled = false;
            }

            sineWaveTimer += Time.deltaTime * Frequency;

            // Wraps the timer into one period; the sine output is unchanged but the float stays
            // small.
            while (sineWaveTimer > Mathf.PI * 2)
            {
                sineWaveTimer -= Mathf.PI * 2;
            }

            for (int i = 0; i < Children.Length; i++)
            {

                Transform loc = Children[i];
                // Each child lags one step of WaveLength radians behind the previous one, so with
                // 0.5 the child at index 2 trails the first by 1 radian.
                float sineWave = (Mathf.Sin(_randomOffset + sineWaveTimer - (i * WaveLength))) * Amplitude;


                bool isFirst = i == 0;
                Transform leader = i == 0 ? _root : Children[i - 1];
                // This returns from Update, so one missing link freezes every later child for this
                // frame.
                if (loc == null || leader == null) return;

                // The sine term binds only to the local-angle branch, so the first child copies
                // the root's world rotation with no sway. With followSpeed 0 the rotation never
                // changes.
                loc.localRotation = Quaternion.Lerp(loc.localRotation, Quaternion.Euler(isFirst ? leader.eulerAngles : leader.localEulerAngles + new Vector3(0, 0, sineWave)), Time.deltaTime * followSpeed);

                Vector3 targetPos = leader.position - (leader.up * _offsets[i]);
                loc.position = targetPos;

            }
        }

        private void OnDestroy()
        {
            Destroy(_childContainer);
        }
    }
}
