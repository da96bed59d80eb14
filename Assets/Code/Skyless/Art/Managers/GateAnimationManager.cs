/*
 * Gate variant of the discovery animator. Harvesting calls the callback at once with no animation,
 * while a warp sets the Warp trigger and runs its stored action on OnWarpLoad. PlayWarp marks the
 * gate as the warp's starting point, which lets PlayGateSFX stop the music and play the gate
 * sound; ExitAnimation clears that mark.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Art.Animations.Triggers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Art.Animations.Agent_Scripts;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Constants;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Art.Managers
{
    public class GateAnimationManager : DiscoveryAnimationManager
    {
        [Inject]
        private ILocomotiveService locomotiveService;
        [Inject]
        private IMusicService _musicService;
        private Action WarpAction;
        private bool WarpFrom;
        public float ExitAnimationTime = 0.7f;


        public void PlayGateSFX()
        {
            if (WarpFrom)
            {
                _musicService.StopMusic(FadeTimes.Medium);
                _musicService.ResetTimer();
                // Uses a TriggerSoundAndAnimation on the same object if one is present; without it
                // only the music changes.
                var trigger = GetComponent<TriggerSoundAndAnimation>();
                if (trigger != null)
                    trigger.Play();
            }
        }

        public override void TriggerHarvest(Action<KeyValuePair<DiscoveryBehaviour, int>> action, KeyValuePair<DiscoveryBehaviour, int> discoveryBehaviour)
        {
            if (action != null) action(discoveryBehaviour);
        }

        public void PlayWarp(Action action)
        {
            WarpFrom = true;
            WarpAction = action;
            Animator.SetTrigger("Warp");
        }

        public void VanishPlayer()
        {
            locomotiveService.PlayerActor.WarpHide();
        }
        public void OnWarpLoad()
        {
            if (WarpAction != null) WarpAction();
        }

        public void ExitAnimation()
        {
            WarpFrom = false;
            // Layer -1 plays the first state with this name, and starting at normalized time 0.7
            // skips the first 70% of the entry clip.
            Animator.Play("Gate_entry", -1, ExitAnimationTime);
        }

    }
}
