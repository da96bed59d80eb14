/*
 * Marks a landmark as discovered the first time the player's collider enters its trigger. Each
 * later contact does nothing, because discovery and its notification happen only once.
 */
using Skyless.Assets.Code.Skyless.Game.Helpers;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
    public class SpectacleBehaviour : LandmarkBehaviour
    {
        public int TerrorChange;
        public int ExperienceGained;

        public string Description;

        public void OnTriggerEnter2D(Collider2D other)
        {
            if (other.HasTag(TagName.Player))
                Discovered();
        }

        public void Discovered()
        {
            if(!IsDiscovered.Value)
            {
                // Forces a notification so that subscribers such as SceneBehaviour save the
                // discovery even though the value is set only once.
                IsDiscovered.SetValueAndForceNotify(true);
                NotifyAndAward();
            }
        }

        void NotifyAndAward()
        {
        }
    }
}
