/*
 * Avatar and name step. Init receives six AvatarPieceData sets, a callback taking the HyperText
 * for the name, a title map from string to int, and the parent presenter. Avatar, CharacterName
 * and the nullable TitleLevel then expose the result.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;
using DG.Tweening;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.AvatarGeneration;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UnityEngine.Assertions;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterFacePresenter : Interfaces.IPresenter
    {
        /// <summary>
        /// The Dictionary&lt;string, int&gt; has the same type as the one
        /// ICharacterNamePresenter.Initialise takes, so one titles map can be passed to both.
        /// </summary>
        void Init(AvatarPieceData hair, AvatarPieceData hat, AvatarPieceData brow, AvatarPieceData nose, AvatarPieceData chin, AvatarPieceData outfit, System.Action<HyperText> updateName, Dictionary<string, int> titles, ICharacterCreationPresenter characterPres);
        void Random();
        void RandomNameAndTitle();
        void UpdateName();
        string Avatar { get; }
        string CharacterName { get; }
        int? TitleLevel { get; }
        GameObject FeaturesContainer { get; }
    }
}
