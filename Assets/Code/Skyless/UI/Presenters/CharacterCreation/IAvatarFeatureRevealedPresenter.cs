/*
 * Init takes a Sprite and the SpriteRenderer it concerns, and SetButton hands in a parameterless
 * click action.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface IAvatarFeatureRevealedPresenter : Interfaces.IPresenter
    {
        void SetButton(System.Action onClick);
        void Init(Sprite sprite, SpriteRenderer targetSprite);
    }
}
