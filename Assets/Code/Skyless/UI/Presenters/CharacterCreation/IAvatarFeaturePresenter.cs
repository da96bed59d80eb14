/*
 * Describes a section with a header and a grid. Init supplies a title and the starting expanded
 * flag, and ExpandedGrid exposes a RectTransform for content. Afterwards the state is read through
 * Expanded and changed from outside by Toggle or HardSetToggle.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Debug;
using TMPro;
using UnityEngine.Assertions;
using Button = UnityEngine.UI.Button;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface IAvatarFeaturePresenter : Interfaces.IPresenter
    {
        string Name { get; }
        void Init(string title, bool expanded);
        RectTransform ExpandedGrid { get; }
        /// <summary>
        /// Emits Unit with no payload, so a subscriber that needs the state reads Expanded itself.
        /// </summary>
        IObservable<Unit> OnClickHeader { get; }
        bool Expanded { get; }
        void Toggle();
        void HardSetToggle(bool setEnabled);
    }
}
