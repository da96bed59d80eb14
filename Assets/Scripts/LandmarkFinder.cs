using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Zenject;

public class LandmarkFinder : MonoBehaviour
{
    [Inject] private IChartController _chartController;

    [Inject] private IConfiguration _configuration;
    
    public CircleCollider2D collider;

    public void Start()
    {
        // Set once at Start; later changes to the configured radius do not resize the trigger.
        collider.radius = _configuration.ChartUpdateRadius;
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        LandmarkBehaviour landmark = col.GetComponent<LandmarkBehaviour>();
        // Exact type checks, so subclasses of LabelBehavior are not excluded and subclasses of
        // DiscoveryBehaviour are not treated as discoveries.
        if (landmark != null && landmark.GetType() != typeof(LabelBehavior))
        {
            // Force notify fires subscribers on every entry, even when the landmark is already
            // discovered.
            landmark.IsDiscovered.SetValueAndForceNotify(true);

            if (landmark.GetType() == typeof(DiscoveryBehaviour))
            {
                // Enable Transient Collectables. We know Behaviour is a discovery from GetType then cast
                DiscoveryBehaviour discovery = (DiscoveryBehaviour)landmark;

                // Only enable a transient object, found through scan, once.
                if (discovery.Transient && !discovery.BeenUsed)
                {
                    //If scanner, then discover this as fuzzy if it isn't the current chart.
                    var thing = _chartController.GetTransientLandmark(landmark);
                    if (thing == null)
                    {
                        //scanned but not nearby, set flag, refresh, it will discover it.
                        discovery.TransientFound = true;
                        _chartController.ScoutDiscoverTransient(new System.Collections.Generic.List<LandmarkBehaviour>() { landmark }, 1, true);
                    }
                    else
                    {
                        thing.ScoutAccurately();
                    }
                }
            }
        }
    }
}
