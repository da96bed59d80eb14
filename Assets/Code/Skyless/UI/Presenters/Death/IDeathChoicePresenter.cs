/*
 * Death option card. Init takes a title, an availability flag and an image name string, and
 * ButtonContainer exposes a RectTransform for its button.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Death
{
    public interface IDeathChoicePresenter : Interfaces.IPresenter
    {
        void Init(string title, bool available, string image);
        RectTransform ButtonContainer { get; }
    }
}
