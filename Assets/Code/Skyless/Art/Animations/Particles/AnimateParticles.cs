/*
 * Lets a set of particle systems be stopped or started together, from code or from inspector
 * buttons, and can stop them on Awake.
 */
using ModestTree;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Animations.Particles
{
    [AddComponentMenu("Skyless Animations/Particles/Animate Particles")]
    public class AnimateParticles : MonoBehaviour
    {
        public bool StartEnabled = true;
        public ParticleSystem[] Particles;

        private void Awake()
        {
            if (!StartEnabled)
            {
                // Passing true also stops each system's child particle systems.
                Particles.ForEach(x => x.Stop(true));
            }
        }
        [Sirenix.OdinInspector.ButtonGroup("Tools")]
        public void StopParticles()
        {
            Particles.ForEach(x => x.Stop(true));
        }
        [Sirenix.OdinInspector.ButtonGroup("Tools")]
        public void StartParticles()
        {
            Particles.ForEach(x => x.Play(true));
        }
    }



}
