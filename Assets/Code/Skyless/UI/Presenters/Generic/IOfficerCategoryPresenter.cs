/*
 * Officer category block. Init takes a title and an int count, and ContainerGrid exposes a
 * RectTransform for its contents.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using UnityEngine.Assertions;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IOfficerCategoryPresenter : Interfaces.IPresenter
    {
        void Init(string title, int count);
        RectTransform ContainerGrid { get; }
    }
}
