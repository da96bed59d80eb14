/*
 * Places one scene marker on the chart: Initialize moves it to the given local position, sizes its
 * indicator from the radius and writes the scene name.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Chart
{

    public class ScenePresenter : Presenter, IScenePresenter
    {
        #region Member Variables (BASE : Presenter)

        public RectTransform SizeInidicator;
        public Candlelight.UI.HyperText Text;

        #endregion

        #region Binding Methods / Event Listeners & Callback Functions (BASE  : Presenter)

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Chart/Scene"; }
        }

        #endregion

        #region Public Methods

        public void Initialize(string sceneName, float radius, Vector2 position)
        {
            Trans.localPosition = position;
            // Both sides of the indicator are set to radius; a radius of 40 gives a 40 by 40 box.
            SizeInidicator.sizeDelta = new Vector2(radius, radius);
            Text.text = sceneName;
        }

        #endregion
    }
}
