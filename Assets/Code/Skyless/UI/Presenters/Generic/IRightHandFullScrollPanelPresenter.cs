/*
 * Right-hand scroll panel that adds only a parameterless Init to IScrollPanelPresenter.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IRightHandFullScrollPanelPresenter : IScrollPanelPresenter
    {
        void Init();
    }
}
