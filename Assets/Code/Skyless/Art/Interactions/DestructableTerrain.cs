/*
 * Destroys a piece of terrain through either a VFX trigger or an animator state, turning off its
 * colliders and shadow caster at once.
 */
using ModestTree;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Interactions
{
    [RequireComponent(typeof(Collider2D))]
    public class DestructableTerrain : MonoBehaviour
    {
        private Collider2D[] _colliders;
        public GameObject Terrain;
        public GameObject shadowcaster;
        public global::Skyless.Assets.Code.Skyless.Art.Animations.Triggers.VFXTrigger Destruction;
        public global::Skyless.Assets.Code.Skyless.Game.Enums.DestructableEnum EffectType;
        /// <summary>
        /// Hides the Animator field in the inspector when the FX path is chosen.
        /// </summary>
        [Sirenix.OdinInspector.HideIf("EffectType", global::Skyless.Assets.Code.Skyless.Game.Enums.DestructableEnum.UsingFx, true)]
        public Animator Animator;

        private void Awake()
        {
            _colliders = GetComponents<Collider2D>();
        }
        public void BlowUp()
        {
            // Colliders go off immediately so nothing hits the terrain while the effect plays.
            _colliders.ForEach(x => x.enabled = false);
            // Set before Trigger so the object is destroyed once the effect's sound and particles
            // finish. In the animator branch Trigger is not called, so this callback does not fire
            // from BlowUp.
            Destruction.OnCompleted = () =>
            {
                Destroy(gameObject);
            };
            if (EffectType == global::Skyless.Assets.Code.Skyless.Game.Enums.DestructableEnum.UsingFx)
            {
                Terrain.SetActive(false);
                Destruction.Trigger();
            }
            else if (Animator != null)
            {
                Animator.Play("Destruction");
            }
            shadowcaster.SetActive(false);
        }

        public void RemoveDestructableObject()
        {
            Destroy(gameObject);
        }
    }
}
