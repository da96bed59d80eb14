/*
 * Measures one aspect of a node's situation relative to the player or other actors, chosen by the
 * enum. It gives a distance or an angle in degrees from 0 to 180. Unhandled situations and an
 * empty actor array return 0.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    public class SituationValue
    {
        public SituationValue()
        {
        }
        
        public static float SituationValueCalc(SituationEnum situation, GameObject node, GameObject player, GameObject[] actors)
        {
            float value = 0;
            switch (situation)
            {
                case SituationEnum.DistanceFromOpponent:
                    value = Vector2.Distance(player.transform.position, node.transform.position);
                    break;
                case SituationEnum.OpponentFacing:
                    // Rotates the down vector (0, -1) by the player's rotation and takes its dot
                    // with the direction from the node to the player. The arc cosine turns that
                    // into degrees, so 0 means the vectors line up.
                    value = Vector2.Dot(player.transform.rotation * new Vector2(0, -1),
                        (player.transform.position - node.transform.position).normalized);
                    value = Mathf.Acos(value) * Mathf.Rad2Deg;
                    break;
                case SituationEnum.FacingOpponent:
                    // Same measure with the roles swapped: the node's own rotated down vector
                    // against the direction from the player to the node.
                    value = Vector2.Dot(node.transform.rotation * new Vector2(0, -1),
                        (node.transform.position - player.transform.position).normalized);
                    value = Mathf.Acos(value) * Mathf.Rad2Deg;
                    break;
                case SituationEnum.DistanceFromOtherActors:
                    if (actors.Length > 0)
                    {
                        float lowestValue = float.MaxValue;
                        foreach (GameObject actor in actors)
                        {
                            // The node is skipped so it does not measure its distance to itself.
                            // If it is the only entry, the result stays float.MaxValue.
                            if (actor == node)
                            {
                                continue;
                            }
                            // Distances are divided by 1000 before comparing, so the nearest
                            // distance is returned on that reduced scale.
                            float d = Vector2.Distance(node.transform.position, actor.transform.position) / 1000f;
                            if (d < lowestValue)
                            {
                                lowestValue = d;
                            }
                        }
                        value = lowestValue;
                    }
                    break;
            }
            return value;
        }
    }
}
