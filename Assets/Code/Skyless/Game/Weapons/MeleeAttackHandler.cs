/*
 * Passes trigger contacts with objects tagged Player or Agent to the assigned AgentController's
 * MeleeAttack, but only while that controller reports TryingToMelee.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Weapons
{
    public class MeleeAttackHandler : MonoBehaviour
    {
        public AgentController AgentController;

        void OnTriggerEnter2D(Collider2D coll)
        {
            if(AgentController != null)
            {
                if (AgentController.TryingToMelee)
                {
                    if (coll.tag == "Player" || coll.tag == "Agent")
                    {
                        AgentController.MeleeAttack(coll);
                    }
                }
            }
        }
    }
}
