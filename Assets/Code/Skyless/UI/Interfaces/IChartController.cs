/*
 * Declares the chart: a settable list of found landmarks, initialisation and toggle, scout
 * discovery for landmark data and for transient landmark behaviours, fog redraw, footer hookup and
 * unpressing all entries.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IChartController : IController
    {
        List<LandmarkData> LandmarksFound { get; set; }
        void Initialise();
        void ToggleChart();
        void ScoutDiscover(List<LandmarkData> landmarks, bool accurate);
        /// <summary>
        /// Unlike ScoutDiscover, this overload takes live LandmarkBehaviour objects and an
        /// addLimit, and passes the accurate flag the same way.
        /// </summary>
        void ScoutDiscoverTransient(List<LandmarkBehaviour> transientLandmarks, int addLimit, bool accurate);
        /// <summary>
        /// Works per single transient landmark, as GetTransientLandmark does when it maps a
        /// behaviour to its chart object.
        /// </summary>
        void ScoutClearTransient(LandmarkBehaviour landmarkBehaviour);
        ChartLandmarkObject GetTransientLandmark(LandmarkBehaviour landmark);
        void SetFooter(IFooterController footerController);
        void RedrawAllFog();
        void UnpressAll();
    }
}
