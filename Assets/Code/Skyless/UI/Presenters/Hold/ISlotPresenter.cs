/*
 * A slot that exposes only the RectTransform holding its quality.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface ISlotPresenter : IPresenter
    {
        RectTransform QualityContainer { get; }
    }
}
