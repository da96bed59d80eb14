/*
 * Plays a harvest animation for a discovery and passes the stored discovery and count to the
 * caller's callback when HarvestComplete is called. TriggerHarvest is virtual so subclasses can
 * skip the animation.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Managers
{
    public class DiscoveryAnimationManager : MonoBehaviour
    {
        [Sirenix.OdinInspector.Required]
        public Animator Animator;

        private Action<KeyValuePair<DiscoveryBehaviour, int>> harvestCallbackAction;

        private KeyValuePair<DiscoveryBehaviour, int> target;

        private const string HARVEST = "Harvest";
        private const string RESET = "Reset";

        [Sirenix.OdinInspector.Button]
        public void TestHarvest()
        {
            // The callback is null, so HarvestComplete does nothing and only the animation runs.
            TriggerHarvest(null, new KeyValuePair<DiscoveryBehaviour, int>(null, 1));
        }

        public virtual void TriggerHarvest(Action<KeyValuePair<DiscoveryBehaviour, int>> action, KeyValuePair<DiscoveryBehaviour, int> discoveryBehaviour)
        {
            target = discoveryBehaviour;
            harvestCallbackAction = action;
            Animator.SetTrigger(HARVEST);
        }

        /// <summary>
        /// Runs the callback with the stored pair on every call; nothing is cleared.
        /// </summary>
        public void HarvestComplete()
        {
            if (harvestCallbackAction != null)
            {
                harvestCallbackAction(target);
            }
        }
        public void ResetForMultipleInteractions()
        {
            // Clears a Harvest trigger that is still pending so it does not fire again after the
            // reset.
            Animator.ResetTrigger(HARVEST);
            Animator.SetTrigger(RESET);
        }


        [Sirenix.OdinInspector.Button]
        public void TriggerReset()
        {
            Animator.SetTrigger(RESET);
        }
    }
}
