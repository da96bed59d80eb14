/*
 * Serializable instance of a SceneData placed in a segment. It copies the scene's id, name,
 * ambient colours and one Landmark per authored landmark, and it holds the live SceneBehaviour
 * once one is assigned. The colours and the behaviour are excluded from JSON.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class SkylessScene
    {
        public Segment ParentSegment;
        public bool IsStatic;
        public string Id;
        public string Name;
        public Vector2 Position;
        public List<Landmark> Landmarks;
        public bool HasAmbientColor;
        [Newtonsoft.Json.JsonIgnore]
        public Color AmbientColor;
        public bool HasAmbientHdrColor;
        [Newtonsoft.Json.JsonIgnore]
        public Color AmbientHdrColor;
        [Newtonsoft.Json.JsonIgnore]
        public SceneBehaviour ScriptInstance { get; protected set; }

        
        
        public SkylessScene()
        {
            
        }
        public SkylessScene(Segment parent, SceneData scene, Vector2 position, bool isStatic = false)
        {
            Id = scene.Id;
            // Name comes from the asset's Unity object name, not from SceneName.
            Name = scene.name;
            Position = position;
            ParentSegment = parent;
            Landmarks = new List<Landmark>();
            IsStatic = isStatic;
            
            HasAmbientColor = scene.HasAmbientColor;
            AmbientColor = new Color(scene.AmbientColor.r,scene.AmbientColor.g,scene.AmbientColor.b,scene.AmbientColor.a);

            HasAmbientHdrColor = scene.HasAmbientHdrColor;
            AmbientHdrColor = scene.AmbientHdrColor;
            
            // scene.LandmarkDatas must not be null; each entry becomes a Landmark that holds only
            // its id.
            foreach (var landmark in scene.LandmarkDatas)
            {
                Landmarks.Add(new Landmark(landmark));
            }
        }

        /// <summary>
        /// The only way to set ScriptInstance from outside, since its setter is protected.
        /// </summary>
        public void AssignScriptInstance(SceneBehaviour instance)
        {
            ScriptInstance = instance;
        }
        
       
        
    }       

    
}
