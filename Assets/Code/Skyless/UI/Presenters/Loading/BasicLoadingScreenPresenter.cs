/*
 * Runs the loading screen and the opening sequence that follows it. SetImageAndTip resets the
 * per-run flags, stores the UI director and shows a random loading image and tip. HideLoadingBg
 * then clears the loading visuals and crossfades into TriggerIntroText, which starts the intro
 * video. FixedUpdate plays the gate sound once the video passes 30 seconds, and when the video
 * reaches its end, Continue hands control back to world generation and the world manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Candlelight.UI;
using Sirenix.Utilities;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Random = UnityEngine.Random;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Loading
{
    public class BasicLoadingScreenPresenter : Presenter, IBasicLoadingScreenPresenter
    {
        [Inject] private IPlayerInput _playerInput;
        [Inject] private IWorldGenerator _worldGenerator;
        [Inject] private IWorldManager _worldManager;

        public List<Sprite> LoadingImages = new List<Sprite>();

        [TextArea(2, 10)]
        public List<string> LoadingPageTips = new List<string>();

        public List<Sprite> TutorialImages = new List<Sprite>();
        public List<string> TutorialTips = new List<string>();
        
        public HyperText PercentageText;
        public TextMeshProUGUI Tip;
        public Image LoadingImage;
        public Image TooltipBg;

        public GameObject TipObj;
        public GameObject Indicator;
        public Animator IndicatorAnimator;
        public Animator IntroTextAnimator;

        public GameObject VideoObj;
        public UnityEngine.Video.VideoPlayer VideoPlayer;
        public AudioClip GateSfx;

        public string[] OpeningMessages = new string[0];
        public HyperText OpeningText;
        private IUIDirector _director;

        private IDisposable _disposable;
        private int _messageIndex;
        private bool _canContinue;

        HyperText IBasicLoadingScreenPresenter.PercentageText => PercentageText;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/BasicLoadingPanel";

        private bool _triggeredSfx;
        
        /// <summary>
        /// Must be called before HideLoadingBg, which uses the director stored here; it also rearms
        /// the one-shot gate sound.
        /// </summary>
        public void SetImageAndTip(bool inTutorial, IUIDirector director)
        {
            _triggeredSfx = false;
            _canContinue = false;
            _director = director;
            inTutorial = false;
            if (!inTutorial)
            {
                if (LoadingImages.Count > 0)
                {
                    // Random.Range with int arguments excludes the upper bound, so the index runs
                    // from 0 to Count-1; the Count check avoids indexing an empty list.
                    int value = UnityEngine.Random.Range(0, LoadingImages.Count);
                    LoadingImage.sprite = LoadingImages[value];
                }

                if (LoadingPageTips.Count > 0)
                {
                    int value = UnityEngine.Random.Range(0, LoadingPageTips.Count);
                    Tip.text = LoadingPageTips[value];
                }
            }
            else
            {
                if (TutorialImages.Count > 0)
                {
                    int value = UnityEngine.Random.Range(0, TutorialImages.Count);
                    LoadingImage.sprite = TutorialImages[value];
                }

                if (TutorialTips.Count > 0)
                {
                    int value = UnityEngine.Random.Range(0, TutorialTips.Count);
                    Tip.text = TutorialTips[value];
                }
            }
        }

        public void StopIndicatorRotation()
        {
            IndicatorAnimator.StopPlayback();
        }

        public void HideLoadingBg()
        {
            TooltipBg.gameObject.SetActive(false);
            TipObj.gameObject.SetActive(false);
            Indicator.gameObject.SetActive(false);
            LoadingImage.sprite = null;
            // The sprite is removed and the colour set to opaque black, which leaves a black panel
            // in place during the crossfade.
            LoadingImage.color = new Color(0, 0, 0, 1);
            _messageIndex = 0;
            // TriggerIntroText is passed to the director's Crossfade as the callback that starts
            // the video.
            _director.Crossfade(Constants.FadeTimes.Slow, TriggerIntroText);
        }

        public void TriggerIntroText()
        {
            VideoObj.SetActive(true);
            // Each call adds one more handler to loopPointReached, so two calls would make
            // Continue run twice when the video ends.
            VideoPlayer.loopPointReached += EndOfVideo;
        }


        void FixedUpdate()
        {
            if (!_triggeredSfx)
            {
                // VideoPlayer.time is measured in seconds. The flag makes the sound play once per
                // run, even though this check repeats on every physics step.
                if (VideoPlayer.isPlaying && VideoPlayer.time >= 30)
                {
                    _triggeredSfx = true;
                    SfxService.Play(GateSfx);
                }
            }
        }

        IEnumerator TimeSfxTrigger()
        {
            while (!_triggeredSfx)
            {
                if (VideoPlayer.time >= 30)
                {
                    _triggeredSfx = true;
                }
                yield return null;
            }
            SfxService.Play(GateSfx);
        }


        void EndOfVideo(UnityEngine.Video.VideoPlayer vp)
        {
            // loopPointReached is raised when playback reaches the end of the clip, so Continue
            // runs once the intro video has played through.
            Continue();
        }
        
        public void TriggerContinueOption()
        {
            
            _canContinue = true;
        }

        private void Continue()
        {
            _worldGenerator.FinishOpeningSequence();
            _worldManager.LateInitialise();
        }
    }
}
