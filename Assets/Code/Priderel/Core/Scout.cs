/*
 * Editor-created asset describing one scout: the quality id it is looked up by, message handlers
 * for finding something or nothing, its sounds and animation prefab, the time it takes (default 5)
 * and three stats that each default to 1.
 */
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using JetBrains.Annotations;
using Skyless.Assets.Code.Skyless.Game.Data;
using UnityEngine;

namespace Priderel.Core
{
    using Skyless.Assets.Code.Skyless.Game.Messages;

    [CreateAssetMenu(fileName = "Scout", menuName = "Skyless Objects/Equipment/Scout/Scout", order = 12)]
    [Priderel.Core.Attributes.Serializable]
    public class Scout : ScriptableObject
    {
        public int QualityId;

        public AmbientMessageHandler SomethingFound;
        public AmbientMessageHandler NothingFound;

        public SoundDefinition ScoutSounds;

        public GameObject AnimationPrefab;
        public float TimeTaken = 5;

        public int Bravery = 1;
        public int Curiosity = 1;
        public int Acuity = 1;
    }
}
