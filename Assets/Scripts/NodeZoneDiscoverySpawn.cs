/*
 * A spawner that places discovery objects under the DiscoveryRoot and accepts a node only when
 * nothing overlaps the discovery's placement radius.
 */
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using UnityEngine;
using Zenject;

public class NodeZoneDiscoverySpawn : NodeZoneAgentSpawn
{
    [Inject] private Skyless.Assets.Code.Skyless.Game.Services.IInstantiator _instantiator;
    [Inject] private DiscoveryRoot _discoveryRoot;
    private Collider2D[] _collidersForDisc;
    
    /// <summary>
    /// Adds an overlap test to the base distance check. The prefab must carry a DiscoveryBehaviour,
    /// and any 2D collider within its placementRadius rejects the node; prefabs without one are
    /// always rejected.
    /// </summary>
    public override bool CheckPosition(Vector3 pos, GameObject toSpawn)
    {
        if (!base.CheckPosition(pos, toSpawn))
        {
            return false;
        }

        var ds = toSpawn.GetComponent<DiscoveryBehaviour>();
        if (ds != null)
        {
            _collidersForDisc = new Collider2D[1];
            var dCheck = ds.placementRadius;
            var intersectingCol = Physics2D.OverlapCircleNonAlloc(pos, dCheck, _collidersForDisc);
            return intersectingCol <= 0;
        }

        return false;
    }

    protected override GameObject SpawnObject(GameObject toSpawn, Vector3 pos)
    {
        var result = _instantiator.Instantiate<DiscoveryBehaviour>(_discoveryRoot.transform, toSpawn);
        result.transform.position = pos;
        // Rotating discoveries get a random angle around z; the others take on the spawner's
        // rotation.
        if (result.rotate)
        {
            result.transform.eulerAngles = new Vector3(0, 0, _randomUtility.RandomFloat() * 360);        
        }
        else
        {
            result.transform.eulerAngles += transform.rotation.eulerAngles;
        }

        result.Init(-1);
        result.Transient = true;
        result.SceneBehaviour = sceneBehaviour;
        
        
        return result.gameObject;
    }

    protected override TransientAgentData SpawnAgentObject(GameObject toSpawn, Vector3 pos)
    {
        return new TransientAgentData(SpawnObject(toSpawn, pos), null);
    }

    /// <summary>
    /// Hides the base OnDisable: it ends the Tick subscription, then destroys everything this
    /// spawner created.
    /// </summary>
    public new void OnDisable()
    {
        base.OnDisable();
        foreach (var i in spawnedObjects)
        {
            Destroy(i);
        }
        
        CleanUp();
    }
}
