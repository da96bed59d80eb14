/*
 * A map label that fades in its name and awards region experience the first time the player enters
 * its trigger. Start hides both texts by setting their alpha to zero. If the inherited discovered
 * flag is already true, Start shows the name at once and awards nothing. On first discovery the
 * name fades in over one second, the experience text fades in, holds for one second and fades out,
 * and a sound plays.
 */
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using TMPro;
using UnityEngine;
using Zenject;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Services;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
    public class LabelBehavior : LandmarkBehaviour
    {
        public enum LabelType { Major, Minor }
        public LabelType LType;

        public TextMeshPro textmeshPro;
        public TextMeshPro expMesh;
        [HideInInspector]
        public int Experience = 100;

        [Inject] private ICharacterProgressionService _characterProgressionService;
        [Inject] private ISFXService _sfxService;

        /// <summary>
        /// Set once discovery has been handled, so later trigger entries return at once.
        /// </summary>
        private bool _labelAlreadyDiscovered;

        void Start()
        {
            transform.eulerAngles = Vector3.zero;
            _labelAlreadyDiscovered = false;
            expMesh.color = textmeshPro.color = new Color(1, 1, 1, 0);
            if (IsDiscovered.Value)
            {
                _labelAlreadyDiscovered = true;
                LabelVisibleOnStart();
            }
        }

        public void OnTriggerEnter2D(Collider2D other)
        {
            if (_labelAlreadyDiscovered) return;
                
            if(other.HasTag(TagName.Player))
            {
                // Major labels ask for the major-region amount; the text is filled before
                // Discovered runs, so the fading message shows the same figure that Discovered
                // awards.
                expMesh.text = _characterProgressionService.ReturnExpForRegion(LType == LabelType.Major) + " Experience Gained";
                Discovered();
            }
        }

        void LabelVisibleOnStart()
        {
            IsDiscovered.SetValueAndForceNotify(true);
            // A zero-second tween sets the name's alpha to 1 immediately.
            DOTween.ToAlpha(() => textmeshPro.color, x => textmeshPro.color = x, 1f, 0f);
        }

        public void Discovered()
        {
            if(!IsDiscovered.Value)
            {
                // Experience is awarded only inside the not-yet-discovered guard, so each label
                // instance grants it once.
                _characterProgressionService.AwardPlayerExp(_characterProgressionService.ReturnExpForRegion(LType == LabelType.Major), true);
                IsDiscovered.SetValueAndForceNotify(true);
                DOTween.ToAlpha(() => textmeshPro.color, x => textmeshPro.color = x, 1f, 1f);
                var sequence = DOTween.Sequence();
                sequence.Append(DOTween.ToAlpha(() => expMesh.color, x => expMesh.color = x, 1f, 1f));
                sequence.AppendInterval(1f);
                sequence.Append(DOTween.ToAlpha(() => expMesh.color, x => expMesh.color = x, 0f, 1f));
                _sfxService.Play(_sfxService.SFXList.DiscoverLabel, false, "Misc");
                _labelAlreadyDiscovered = true;
            }            
        }
    }
}
