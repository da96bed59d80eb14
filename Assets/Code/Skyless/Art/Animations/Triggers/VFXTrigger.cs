/*
 * Fires a one-shot effect: it plays a sound and shows the explosion and effect containers. A
 * coroutine then polls each frame until every assigned particle system has stopped and the sound
 * is done, and then calls OnCompleted.
 */
using System;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using System.Linq;
using UnityEngine;
using System.Collections;

namespace Skyless.Assets.Code.Skyless.Art.Animations.Triggers
{
    [AddComponentMenu("Skyless Animations/Triggers/Sound and Particles")]
    public class VFXTrigger : MonoBehaviour
    {
        public RandomClip Sound;
        public GameObject ExplosionContainer;
        public GameObject FXContainer;
        public ParticleSystem[] Particles;


        public Action OnCompleted;
        private bool _triggered;


        [Sirenix.OdinInspector.Button("Trigger Effect")]
        public void Trigger()
        {
            // Later calls are ignored and nothing here resets the flag, so the effect and
            // OnCompleted run at most once per instance.
            if (_triggered) return;
            _triggered = true;
            if (Sound != null) Sound.PlayRandom();
            if (ExplosionContainer != null) ExplosionContainer.SetActive(true);
            if (FXContainer != null) FXContainer.SetActive(true);
            StartCoroutine(WaitAndCallback());
        }

        private IEnumerator WaitAndCallback()
        {
            // Null entries in Particles are skipped, so destroyed systems do not hold up
            // completion.
            while ((Particles.Any(x => x != null && !x.isStopped)) || (Sound != null && Sound.IsPlaying))
            {
                yield return null;
            }
            if (OnCompleted != null) OnCompleted();
        }
    }

}
