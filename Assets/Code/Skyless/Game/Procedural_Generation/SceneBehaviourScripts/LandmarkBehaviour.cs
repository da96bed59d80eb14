/*
 * Base for map landmarks: it holds a name, description, icon type, zone and a reactive discovered
 * flag that subclasses set on first contact and other code can observe.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Procgen;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
    public class LandmarkBehaviour : MonoBehaviour
    {
        public string LandmarkName;
        public string LandmarkDescription;
        [HideInInspector] public string InstanceId;
        
        public eIconType IconType;

        private ReactiveProperty<bool> _isDiscovered = new BoolReactiveProperty(false);
        public ReactiveProperty<bool> IsDiscovered { get => _isDiscovered; set => _isDiscovered = value; }

        private ReactiveProperty<bool> _isScouted = new BoolReactiveProperty(false);

        public NodeZone NodeZone;

        /// <summary>
        /// Assigns through Value, which notifies only when the value actually changes, unlike the
        /// SetValueAndForceNotify used by subclasses.
        /// </summary>
        public void SetDiscoveryOnSceneLoad(bool persistedValue)
        {
            _isDiscovered.Value = persistedValue;
        }
        
        /// <summary>
        /// Empty virtual hook that subclasses may override.
        /// </summary>
        public virtual void StartingDock()
        {
            
        }
    }
}
