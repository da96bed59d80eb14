/*
 * Scene presenter on the chart. Its only member, Initialize, takes a scene name, a float radius
 * and a Vector2 position.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.AssetBundles;
using UniRx;
using UnityEngine.Assertions;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Unity.Extensions.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Chart
{
    public interface IScenePresenter : Interfaces.IPresenter
    {
        void Initialize(string sceneName, float radius, Vector2 position);
    }
}
