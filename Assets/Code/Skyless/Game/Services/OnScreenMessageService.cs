/*
 * Shows transient on-screen messages taken from a pool and initialised against the player's
 * transform. Each message can carry a date prefix from the character's Date quality and a sound
 * effect. A list of several messages is played as a chain by a coroutine, each message starting
 * shortly before the previous one would fade out. `Init` must be called so that every pooled
 * message is despawned when the game returns to the title screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.MemoryPools;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services {
    public class OnScreenMessageService : IOnScreenMessageService {
        private static Vector2 MESSAGE_OFFSET = new Vector2(200, 200);

        private readonly ILocomotiveService _locomotiveService;
        private readonly ICharacterService _characterService;
        private readonly TransientMessagePool _messagePool;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IGameState _gameState;
        private readonly ISFXService _sfxService;
        private readonly IConfiguration _config;

        public OnScreenMessageService(
            ILocomotiveService locomotiveService,
            ICharacterService characterService,
            TransientMessagePool messagePool,
            IWellKnownQualityProvider wellKnownQualityProvider,
            IGameState gameState,
            ISFXService sfxService,
            IConfiguration config
        ) {
            _locomotiveService = locomotiveService;
            _characterService = characterService;
            _messagePool = messagePool;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _gameState = gameState;
            _sfxService = sfxService;
            _config = config;
        }

        public void Init() {
            // Hooks `DespawnAll` to the return-to-title signal so messages still on screen are
            // cleared.
            _gameState.ReturningToTitleScreen.BindSingleTrigger(() => { DespawnAll(); }, true);
        }

        private void DespawnAll() {
            _messagePool.DespawnAll();
        }

        /// <summary>
        /// Exactly one message is shown immediately and returned. Any other count starts a
        /// coroutine chain and returns null, and the chain reads `messages[0]`, so the list must
        /// hold at least one entry. The caller's list is consumed, because the chain removes each
        /// entry as it is shown.
        /// </summary>
        public TransientMessage Display(List<String> messages, Boolean supressDate = false, AudioClip sfxOverride = null) {
            if (messages.Count == 1) {
                return TriggerMessage(messages[0], supressDate, sfxOverride);
            }
            else {
                Observable.FromCoroutine(() => ChainMessages(messages, supressDate, sfxOverride)).Subscribe();
            }
            return null;
        }

        private IEnumerator ChainMessages(List<string> messages, Boolean supressDate = false, AudioClip sfxOverride = null) {
            TriggerMessage(messages[0], supressDate, sfxOverride);
            var cur = 0f;
            // The chain waits for fade-in, visible time and fade-out, minus the overlap. With a
            // 0.5 s fade, a 3 s visible time and a 0.5 s overlap, the next message starts after
            // 3.5 s. `Time.deltaTime` is scaled time, so a time scale of 0 holds the chain.
            var chainCutIn = _config.AmbientFadeTime * 2 + _config.AmbientVisibleTime - _config.ChainOverlapTime;
            while (cur < chainCutIn) {
                cur += Time.deltaTime;
                yield return null;
            }

            messages.RemoveAt(0);
            if (messages.Count > 0) {
                // Re-entering `Display` shows the last remaining message directly, or starts
                // another coroutine when more than one is left.
                Display(messages, supressDate, sfxOverride);
            }
        }

        /// <summary>
        /// The date is prefixed unless suppressed. The bool returned by `Init` decides whether any
        /// sound plays; when no override is given, the log-message clip plays on the "Misc"
        /// channel.
        /// </summary>
        private TransientMessage TriggerMessage(String message, Boolean supressDate = false, AudioClip sfxOverride = null) {
            var transientMessage = _messagePool.Spawn();
            if (!supressDate) message = MessageHelper.WithDate(message, _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Date()));
            bool playSFX = transientMessage.Init(_locomotiveService.PlayerTransform, message);
            if (playSFX) {
                if (sfxOverride == null) {
                    sfxOverride = _sfxService.SFXList.LogMessage;
                }
                _sfxService.Play(sfxOverride, false, "Misc");
            }
            return transientMessage;
        }
    }
}
