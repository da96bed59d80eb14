/*
 * Shows one avatar option as an icon button; clicking it puts that sprite onto the given target
 * SpriteRenderer.
 */
using System;
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class AvatarFeatureRevealedPresenter : AvatarBasePresenter, IAvatarFeatureRevealedPresenter
    {
        public Image Icon;
        public Button MoveItem;

        public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/AvatarFeatureRevealed";

        public void SetButton(Action onClick)
        {
            // Old listeners are removed first, so calling Init again replaces the click action
            // instead of adding another.
            MoveItem.onClick.RemoveAllListeners();
            MoveItem.SetOnClick(onClick);
        }

        public void Init(Sprite sprite, SpriteRenderer targetSprite)
        {
            Icon.sprite = sprite;
            SetButton(() => { AssignSprite(sprite, targetSprite); });
        }

        private void AssignSprite(Sprite spriteToAssign, SpriteRenderer targetSprite)
        {
            targetSprite.sprite = spriteToAssign;
        }
    }
}
