/*
 * Top-level character-creation presenter that the step panels receive as their parent. Initialise
 * takes an Action and an Action<IMenuButtonPresenter>, named for finishing creation and checking
 * start eligibility. Goto takes a CharacterCreationStage, Back and Continue step between stages,
 * and AddPanel registers a stage panel. It also holds the three chosen ICharacterChoicePresenter
 * slots, six AvatarPieceData sets, and the camera and transforms under which the avatar UI sits.
 */
using System;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Buttons;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.Extensions;
using UnityEngine.UI;
using Application = UnityEngine.Application;
using Button = UnityEngine.UI.Button;
using Sequence = DG.Tweening.Sequence;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.AvatarGeneration;
using TMPro;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterCreationPresenter : Interfaces.IPresenter
    {
        /// <summary>
        /// The three IMenuButtonPresenter arguments are positional and share one type, so their
        /// order must be kept: back, random, then continue.
        /// </summary>
        void Continue(IMenuButtonPresenter back, IMenuButtonPresenter rand, IMenuButtonPresenter cont);
        void Back();
        void Goto(CharacterCreationStage stage);
        void DestroyButtons();
        Button ReturnBackButton();
        void ToggleHeaders(bool active);
        void Initialise(Action finishCharacterCreation, Action<IMenuButtonPresenter> checkStartEligibility);
        void SetupButtonList();
        void AssignBackAndContinueButton(IMenuButtonPresenter back, IMenuButtonPresenter continueButton, Button btn);
        Sprite ReturnIcon(string iconName);
        HyperText PanelDescription { get; set; }
        /// <summary>
        /// Accepts any IPresenter paired with its stage, so panels of different types register the
        /// same way. Each call returns the ICarrosselButtonPresenter for that stage.
        /// </summary>
        ICarrosselButtonPresenter AddPanel(Interfaces.IPresenter panel, CharacterCreationStage stage);
        /// <summary>
        /// Read-write slots typed on the interface. ICharacterFinalPresenter declares the same
        /// three names, but typed on the concrete CharacterChoicePresenter.
        /// </summary>
        ICharacterChoicePresenter OriginChoice { get; set; }
        ICharacterChoicePresenter AffiliationChoice { get; set; }
        ICharacterChoicePresenter AmbitionChoice { get; set; }
        Transform HeaderBar { get; }
        Transform FooterBar { get; }
        Transform AvatarSelector { get; }
        Transform ViewportContent { get; }
        /// <summary>
        /// These are the same six AvatarPieceData kinds that ICharacterFacePresenter.Init takes as
        /// parameters.
        /// </summary>
        AvatarPieceData Chin { get; }
        AvatarPieceData Nose { get; }
        AvatarPieceData Hair { get; }
        AvatarPieceData Brow { get; }
        AvatarPieceData Hat { get; }
        AvatarPieceData Outfit { get; }
        Camera AvatarCamera { get; }
    }    
}
