/*
 * Name-and-title picker. Initialise takes a title map from string to int, Random is its other
 * entry point, and Name and the nullable TitleLevel expose the result.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine.Networking;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.UI.AvatarGeneration;
using Candlelight.UI;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterNamePresenter : Interfaces.IPresenter
    {
        void Random();
        void Initialise(Dictionary<string, int> titles);
        string Name { get; }
        int? TitleLevel { get; }
    }
}
