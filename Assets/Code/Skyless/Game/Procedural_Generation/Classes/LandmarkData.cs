/*
 * Snapshot of an authored landmark taken from a LandmarkBehaviour in a scene. The common fields
 * are copied first, then the exact runtime type selects the LandmarkType and fills the
 * type-specific fields.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class LandmarkData
    {
        public string Name;
        public string ID;
        public string Label;
        public LabelBehavior.LabelType LabelType;
        public LandmarkType Type;
        public Vector2 LocalPosition;
        public int ExportQualityId;
        public int SettingId;
        public bool MajorPort;
        public string Description;
        public string WarpTo;
        public eIconType IconType;

        public LandmarkData(LandmarkBehaviour lm)
        {
            IconType = lm.IconType;
            ID = lm.InstanceId;
            Name = lm.LandmarkName;
            // transform.position is the world position, and the implicit Vector3 to Vector2
            // conversion drops z.
            LocalPosition = lm.transform.position;
            Description = lm.LandmarkDescription;

            // This is an exact type comparison rather than "is", so a subclass of any of these
            // behaviours matches no branch. Such a landmark keeps the default Type and empty
            // type-specific fields.
            if (lm.GetType() == typeof(LabelBehavior))
            {
                Type = LandmarkType.Label;
                var label = (LabelBehavior) lm;
                Label = label.textmeshPro.text;
                LabelType = label.LType;
            }
            else if (lm.GetType() == typeof(PortBehaviour))
            {
                var port = (PortBehaviour) lm;
                ExportQualityId = port.ExportQualityId;
                SettingId = port.SettingId;
                MajorPort = port.IsMajorPort;
                Type = LandmarkType.Port;
                // Overwrites the IconType copied above with Platform or Port.
                IconType = port.IsPlatform ? eIconType.Platform : eIconType.Port;
            }
            else if (lm.GetType() == typeof(DiscoveryBehaviour))
            {
                Type = LandmarkType.Discovery;
                var discovery = (DiscoveryBehaviour) lm;
                // WarpTo stays null unless the gate target differs from the empty string.
                // SceneData.UpdateLandmarks treats a non-empty WarpTo as marking a warp gate.
                if (discovery.WarpGateTo != string.Empty)
                {
                    WarpTo = discovery.WarpGateTo;
                }
            }
            else if (lm.GetType() == typeof(SpectacleBehaviour))
            {
                Type = LandmarkType.Spectacle;
            }
        }
    }
}
