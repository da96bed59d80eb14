/*
 * Summary screen of character creation. Init takes a nine-argument callback and the parent
 * presenter. UpdatePossessions takes two PossessionPresentation lists, and two RectTransforms hold
 * and size the avatar.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;
using Priderel.Core;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using Skyless.Assets.Code.Skyless.UI.Providers;
using TMPro;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Utilities;
using Priderel.Interfaces.Enums;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.Extensions;
using Candlelight;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using System;
using TMPro;
using DG.Tweening;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterFinalPresenter : Interfaces.IPresenter
    {
        /// <summary>
        /// The callback's arguments repeat the pattern TextMeshProUGUI, TextMeshProUGUI, HyperText
        /// three times. Parameters are matched by position, so a handler must keep that exact
        /// order.
        /// </summary>
        void Init(ModestTree.Util.Action<TextMeshProUGUI, TextMeshProUGUI, HyperText, TextMeshProUGUI, TextMeshProUGUI,
            HyperText, TextMeshProUGUI, TextMeshProUGUI, HyperText> updateData, ICharacterCreationPresenter characterPres);
        /// <summary>
        /// Branch and twist possessions arrive as two separate lists, so the implementation can
        /// tell the two sources apart.
        /// </summary>
        void UpdatePossessions(List<PossessionPresentation> branchResultPossessions, List<PossessionPresentation> twistResultPossessions);
        void Random();
        RectTransform AvatarContainer { get; }
        RectTransform AvatarSizeContainer { get; }
        /// <summary>
        /// Typed on the concrete CharacterChoicePresenter rather than ICharacterChoicePresenter, so
        /// only that class or a subclass can be assigned.
        /// </summary>
        CharacterChoicePresenter OriginChoice { get; set; }
        CharacterChoicePresenter AffiliationChoice { get; set; }
        CharacterChoicePresenter AmbitionChoice { get; set; }
    }
}
