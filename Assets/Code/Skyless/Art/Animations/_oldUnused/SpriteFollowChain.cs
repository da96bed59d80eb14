/*
 * Makes a chain of transforms trail the head's Z rotation, with each child easing its own stored
 * angle toward the link before it, so turns pass down the chain with a delay.
 */
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Animations._oldUnused
{
    public class SpriteFollowChain : MonoBehaviour
    {
        public Transform[] Children;
        private float[] _startRot;
        private Transform _headTrans;

        public float TimeOffset;

        void Awake()
        {
            _headTrans = GetComponent<Transform>();
            // Each child's starting Z rotation is the angle it eases from.
            _startRot = new float[Children.Count()];
            for (int i = 0; i < Children.Count(); i++)
            {
                _startRot[i] = Children[i].localEulerAngles.z;
            }
        }

        void Update()
        {
            for (int i = 0; i < Children.Count(); i++)
            {
                Transform headTrans = i == 0 ? _headTrans : Children[i - 1];
                // LerpAngle goes the short way around 360, so from 350 toward 10 it passes through
                // 0; TimeOffset times deltaTime sets the fraction covered each frame.
                _startRot[i] = Mathf.LerpAngle(_startRot[i], headTrans.eulerAngles.z, TimeOffset * Time.deltaTime);
                Children[i].eulerAngles = new Vector3(0f, 0f, _startRot[i]);
            }
        }
    }
}
